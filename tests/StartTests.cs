/*
 * Checks the logo sequence and what a game scene builds at start: the saved or default
 * PlayerPrefs, the layers read from a level file, the level's colours and the progress texts.
 * Breakable counts the pieces of a layer whose mesh uses modelMaterials[0], the material these
 * tests treat as the breakable one.
 */
using System;
using System.Globalization;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoFadesInShakesGathersThenStartsTheGameScene()
    {
        Play.Scene("logo");
        // The first nine canvas children are the logo pieces. They are opaque by 1 s and pulled
        // within 100 units of each other by 2.3 s. By 2.8 s the logo is gone and the game's
        // Manager exists.
        var pieces = Enumerable.Range(0, 9).Select(i => Play.Canvas.GetChild(i)).ToList();
        Host.Run(1);
        Assert.All(pieces, p => Assert.Equal(1f, p.GetComponent<Image>().color.a, 3));
        Host.Run(1.3f);
        Assert.NotNull(Object.FindObjectOfType<LogoUI>());
        Assert.InRange((pieces[1].position - pieces[0].position).magnitude, 0, 100);
        Host.Run(0.5f);
        Assert.Null(Object.FindObjectOfType<LogoUI>());
        Assert.NotNull(Object.FindObjectOfType<Manager>());
        Assert.Equal("GooglePlay", Umeng.Analytics.channelId);
    }

    [Fact]
    public void FirstLaunchSavesDefaultsAndBuildsLevelOneFromItsFile()
    {
        Play.Scene("game");
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.Equal("0", PlayerPrefs.GetString("skin"));
        Assert.Equal(1, PlayerPrefs.GetInt("day"));
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("loginDate"));

        // level_1.txt has six rows: the starter layer, one layer a row, then the reward layer.
        var m = Manager.instance;
        // Seven units but eight children. The last child is the reward layer at −3.5. The starter
        // and reward layers are fully breakable (12 pieces), and layer 1 has 4 breakable pieces
        // and speed 0.8.
        Assert.Equal(7, m.totalUnits);
        Assert.Equal(8, m.transform.childCount);
        Assert.Equal(-3.5f, m.transform.GetChild(7).position.y, 3);
        Assert.Equal(12, Breakable(m.transform.GetChild(0)));
        Assert.Equal(4, Breakable(m.transform.GetChild(1)));
        Assert.Equal(0.8f, m.transform.GetChild(1).GetComponent<Unit>().speed);
        Assert.Equal(12, Breakable(m.transform.GetChild(7)));

        // Level 1 uses colour index 1; level 12 below and level 2 in GameplayTests use index 2.
        Assert.Equal(m.colorManager.unit_0_Colors[1], m.modelMaterials[0].color);
        Assert.Equal(m.colorManager.unit_1_Colors[1], m.modelMaterials[1].color);
        Assert.Equal("1", Camera.main.transform.Find("bg").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(m.colorManager.playerColors[1], m.player.GetComponent<MeshRenderer>().material.color);

        Assert.Equal("1", Play.Text("progress/curLevel/Text"));
        Assert.Equal("2", Play.Text("progress/nextLevel/Text"));
        Assert.Equal("最高得分：0", Play.Text("progress/bestScoreText"));
        Assert.True(Play.Canvas.Find("playText").gameObject.activeSelf);
    }

    [Fact]
    public void ASavedGameKeepsItsLevelAndBuildsThatLevelsFile()
    {
        Play.Scene("game", "level=12\nbestScore=40\nskin=0\n");
        Assert.Equal(12, PlayerPrefs.GetInt("level"));
        // A save without a music key reads as 0, and a saved game hides the guide.
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        var m = Manager.instance;
        Assert.Equal(8, m.totalUnits);
        Assert.Equal(m.colorManager.unit_0_Colors[2], m.modelMaterials[0].color);
        Assert.Equal("最高得分：40", Play.Text("progress/bestScoreText"));
        Assert.False(Play.Canvas.Find("guide").gameObject.activeSelf);
    }

    [Fact]
    public void ACommaDecimalLocaleReadsTheLevelSpeedsTheSame()
    {
        var culture = CultureInfo.CurrentCulture;
        // fr-FR writes decimals with a comma, yet the speed still reads 0.8. The culture is
        // restored in finally so the tests that run after this one keep theirs.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Play.Scene("game");
            Assert.Equal(0.8f, Manager.instance.transform.GetChild(1).GetComponent<Unit>().speed);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    static int Breakable(Transform unit)
    {
        return Enumerable.Range(0, unit.childCount).Count(i => unit.GetChild(i).GetChild(0).GetComponent<MeshRenderer>().material == Manager.instance.modelMaterials[0]);
    }
}

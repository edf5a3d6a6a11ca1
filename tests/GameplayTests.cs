/*
 * Plays the dive game frame by frame and checks the results. Play.Turn sets a layer to 0°
 * (breakable piece under the ball) or 90° (killing piece), Play.Tap presses, and Play.Until runs
 * frames until a state is reached. Die and DiveOntoWrongColour are shared with AdTests and
 * SkinTests. They wait for the ball's speed to turn negative after a hit it survives and positive
 * before the next dive. Results are read from PlayerPrefs counters, Manager's child layers, canvas
 * texts, and the sound and ad lines in Play.Output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameplayTests
{
    static Player Ball { get { return Manager.instance.player; } }

    [Fact]
    public void BeforeATapTheBallReboundsOffTheLayerBelowWithASplashAndTheLayersTurn()
    {
        Play.Scene("game");
        float turn = Play.Layer(1).eulerAngles.y, low = Ball.transform.position.y;
        // Sixty frames is one second at the 60 frames per second Play.Until assumes. The lowest
        // point must sit above the layer below, and the ball must end at least 0.3 higher.
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            low = Math.Min(low, Ball.transform.position.y);
        }
        Assert.InRange(low, 0.25f, 0.4f);
        Assert.True(Ball.transform.position.y > low + 0.3f);
        Assert.Contains("sound: ballRebound", Play.Output);
        // The splash is detected as a child added under the first child of at least one of layer
        // 0's twelve pieces.
        Assert.Contains(Enumerable.Range(0, 12), i => Play.Layer(0).GetChild(i).GetChild(0).childCount > 0);
        Assert.NotEqual(turn, Play.Layer(1).eulerAngles.y);
        // Nothing breaks before the first tap.
        Assert.Equal(0, PlayerPrefs.GetInt("destroy"));
    }

    [Fact]
    public void ATapHidesTheStartScreenAndDivesThroughBreakableLayers()
    {
        Play.Scene("game", "level=60\nmusic=1\nskin=0\n");
        float cameraY = Camera.main.transform.position.y;
        // Broken layers stay as extra children for a while. Two breaks give two more children, and
        // 1.5 s later the count returns to this value.
        int layers = Manager.instance.transform.childCount;
        Play.Turn(1, Play.Breakable);
        Play.Turn(2, Play.Kill);
        Play.Tap();
        Play.Until(() => Ball.speed < 0);
        // The starter layer and breakable layer 1 break, and the dive stops on layer 2's killing
        // piece. The slider reads 2/12, checked to four decimal places.
        Assert.Equal(2, PlayerPrefs.GetInt("destroy"));
        Assert.Equal(layers + 2, Manager.instance.transform.childCount);
        Assert.Equal(2f / 12, Play.Canvas.Find("progress").GetComponent<UnityEngine.UI.Slider>().value, 4);
        Assert.Contains("sound: block", Play.Output);
        Host.Run(0.3f);
        Assert.True(Camera.main.transform.position.y < cameraY - 0.5f);
        Assert.False(Play.Shown("playText"));
        Assert.Contains("ad: YOUR_BANNER_SCENE_ID", Play.Output);
        Host.Run(1.5f);
        Assert.Equal(layers, Manager.instance.transform.childCount);
    }

    /// <summary>
    /// Chain 1 breaks only the starter layer and scores 60 × 1. Chain 3 breaks layers 0–2 for 60 ×
    /// (1+2+3) = 360, shows x3 and saves it as the best chain. A chain of 1 shows no multiplier.
    /// </summary>
    [Theory]
    [InlineData(1, "+ 60", "", 0)]
    [InlineData(3, "+ 360", "x3", 3)]
    public void AChainScoresLevelTimesTriangularAndShowsItsLengthFromTwo(int chain, string popup, string times, int best)
    {
        Play.Scene("game", "level=60\nskin=0\n");
        for (int i = 1; i < chain; i++)
        {
            Play.Turn(i, Play.Breakable);
        }
        Play.Turn(chain, Play.Kill);
        Play.Tap();
        Play.Until(() => Ball.speed < 0);
        Host.Run(0.1f);
        Assert.Equal(popup, Play.Text("passScoreText"));
        Assert.Equal(times, Play.Text("keepPassText"));
        Assert.Equal(best, PlayerPrefs.GetInt("bestKeepPass"));
        // Substring(2) drops the leading "+ ", leaving the bare score that the progress text must
        // match.
        Assert.Equal(popup.Substring(2), Play.Text("progress/curScoreText"));
    }

    /// <summary>Breaks the starter layer, rebounds off a wrong colour on layer 1, then dives onto it again.</summary>
    internal static void Die()
    {
        Play.Turn(1, Play.Kill);
        Play.Tap();
        Play.Until(() => Ball.speed < 0);
        // The ball survives this hit because the starter layer broke on the way down.
        Assert.True(Ball.gameObject.activeSelf);
        DiveOntoWrongColour();
        Play.Until(() => Manager.instance.over);
    }

    /// <summary>
    /// Waits for positive speed, then sets layer 1 to the killing angle again and taps. The turn
    /// has to be redone because layers keep rotating between frames.
    /// </summary>
    internal static void DiveOntoWrongColour()
    {
        Play.Until(() => Ball.speed > 0);
        Play.Turn(1, Play.Kill);
        Play.Tap();
    }

    [Fact]
    public void AWrongColourWithNothingBrokenBreaksTheBallAndOpensTheDeathPanel()
    {
        Play.Scene("game");
        Die();
        Assert.False(Ball.gameObject.activeSelf);
        // The hidden ball is replaced by four Player-tagged fragments.
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("Player").Length);
        Assert.Contains("sound: shatter", Play.Output);
        // The panel appears between 0.9 s and 1.1 s. Restart is refused while the continue offer
        // is showing and is accepted after 1.7 s more. Program.Click returns text starting
        // "refused" on rejection and null on success.
        Host.Run(0.9f);
        Assert.False(Play.Shown("deathBg"));
        Host.Run(0.2f);
        Assert.True(Play.Shown("deathBg/continueBtn"));
        Assert.StartsWith("refused", Program.Click("deathBg/restartBtn"));
        Host.Run(1.7f);
        Play.Click("deathBg/restartBtn");
    }

    [Fact]
    public void RestartRebuildsTheSameLayoutSavesTheBestAndShowsTheStartScreen()
    {
        Play.Scene("game");
        var angles = Enumerable.Range(1, 6).Select(i => Play.Layer(i).eulerAngles.y).ToList();
        Die();
        int score = Ball.ui.score;
        Assert.True(score > 0);
        Host.Run(3);
        Play.Click("deathBg/restartBtn");
        int count = Manager.instance.transform.childCount;
        for (int i = 1; i <= 6; i++)
        {
            // The rebuilt level is the last eight children (starter, six layers, reward). For
            // example, with 16 children, layer i is child 8 + i. Angles match to two places, so
            // the layout is the same.
            Assert.Equal(angles[i - 1], Manager.instance.transform.GetChild(count - 8 + i).eulerAngles.y, 2);
        }
        Assert.Contains("ad: banner closed", Play.Output);
        Host.Run(0.5f);
        Assert.True(Ball.gameObject.activeSelf);
        Assert.Equal(0, Ball.ui.score);
        Assert.Equal(score, PlayerPrefs.GetInt("bestScore"));
        Assert.Equal("最高得分：" + score, Play.Text("progress/bestScoreText"));
        Assert.True(Play.Shown("playText") && Play.Shown("btnBar"));
        Assert.Contains("ad: YOUR_INTERSTITIAL_SCENE_ID", Play.Output);
    }

    [Fact]
    public void TheRewardLayerPassesTheLevelAndTheNextLevelComesFromItsOwnFile()
    {
        Play.Scene("game");
        // With layers 1–6 breakable the ball falls to level 1's reward layer at y −3.5, which
        // passes the level.
        for (int i = 1; i < 7; i++)
        {
            Play.Turn(i, Play.Breakable);
        }
        var old = Enumerable.Range(1, 6).Select(i => Play.Layer(i).eulerAngles.y).ToList();
        Play.Tap();
        Play.Until(() => Manager.instance.Level == 2);
        Assert.InRange(Ball.transform.position.y, -3.45f, -3.1f);
        Assert.Contains("sound: passLevel", Play.Output);
        Assert.True(GameObject.FindGameObjectWithTag("Finish").GetComponent<ParticleSystem>().isPlaying);
        Host.Run(0.6f);
        Assert.True(Play.Shown("congratulation"));
        Play.Click("nextLevelBtn");
        Host.Run(0.6f);
        Assert.False(Play.Shown("nextLevelBtn"));
        Assert.Equal("2", Play.Text("progress/curLevel/Text"));
        Assert.Equal(8, Manager.instance.transform.childCount);
        Assert.Equal(Manager.instance.colorManager.unit_0_Colors[2], Manager.instance.modelMaterials[0].color);
        // Level 2's layers, with each angle adjusted by its speed, differ from level 1's, so the
        // new level was not built from level 1's file.
        Assert.NotEqual(old, Enumerable.Range(1, 6).Select(i => Play.Layer(i).eulerAngles.y - Play.Layer(i).GetComponent<Unit>().speed * 36));
    }

    /// <summary>
    /// Level 137 uses file 97 and level 100 uses file 90.
    /// </summary>
    [Theory]
    [InlineData(137, 97)]
    [InlineData(100, 90)]
    public void LevelsPast99ReuseFiles90To99(int level, int file)
    {
        Play.Scene("game", "level=" + level + "\nskin=0\n");
        string[] rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources/LevelData/level_" + file + ".txt"));
        // The layer count equals the file's row count, and layer 1's speed is the second comma
        // field of row 1.
        Assert.Equal(rows.Length, Manager.instance.totalUnits);
        Assert.Equal(float.Parse(rows[1].Split(',')[1]), Play.Layer(1).GetComponent<Unit>().speed);
    }
}

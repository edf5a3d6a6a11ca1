/*
 * Checks the music toggle and the skin system: goals read from the save when the scene starts, the
 * skin panel's list and selection, and the new-skin badge. Saves are written as key=value lines
 * before loading, with loginDate set to today. Item(i) gets the image of the panel's i-th entry,
 * whose alpha is 1 when the skin is unlocked and 0.5 when it is locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests
{
    static Player Ball { get { return Manager.instance.player; } }

    /// <summary>
    /// Formatted with ToShortDateString, the same format the game saves loginDate in.
    /// </summary>
    static string Yesterday { get { return DateTime.Now.AddDays(-1).ToShortDateString(); } }

    static Image Item(int i) { return Play.Canvas.Find("skinPanel/scrollView/content").GetChild(i).Find("item").GetComponent<Image>(); }

    [Fact]
    public void TheMusicButtonTurnsEverySoundOffAndOnAndIsSaved()
    {
        Play.Scene("game");
        Play.Click("btnBar/musicBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal("无声", Play.Canvas.Find("btnBar/musicBtn").GetComponent<Image>().sprite.name);
        // While muted the output does not grow over 2 s, although the ball keeps rebounding.
        int heard = Play.Output.Length;
        Host.Run(2);
        Assert.Equal(heard, Play.Output.Length);
        Play.Click("btnBar/musicBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("music"));
        Assert.Equal("有声", Play.Canvas.Find("btnBar/musicBtn").GetComponent<Image>().sprite.name);
        Assert.EndsWith("sound: click\n", Play.Output);
        Host.Run(2);
        Assert.Contains("sound: ballRebound", Play.Output.Substring(heard));
    }

    [Fact]
    public void TheSkinPanelPausesListsEverySkinAndOnlyAnUnlockedOneBecomesTheBalls()
    {
        Play.Scene("game", "level=1\nmusic=1\nskin=0\nskin_0=1\nskin_05=1\nloginDate=" + DateTime.Now.ToShortDateString() + "\n");
        Play.Click("btnBar/skinBtn");
        Host.Run(0.3f);
        // The panel pauses the ball: after the 0.3 s opening, its height stays fixed for 0.5 s.
        float y = Ball.transform.position.y;
        Host.Run(0.5f);
        Assert.Equal(y, Ball.transform.position.y);
        Assert.Equal(15, Play.Canvas.Find("skinPanel/scrollView/content").childCount);
        Assert.Equal(1, Item(5).color.a);
        Assert.Equal(0.5f, Item(3).color.a);

        // Choosing unlocked skin 05 saves it, hides the ball's mesh, shows the skin sprite and
        // recolours the effect material from skinDict.
        Play.Click("skinPanel/scrollView/content/5");
        Assert.Equal("05", PlayerPrefs.GetString("skin"));
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("05", Ball.transform.Find("skin").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(Manager.instance.colorManager.skinDict["05"], (Resources.Load("PlayerMaterial/effect", typeof(Material)) as Material).color);

        // A locked skin leaves the selection at 05 and shows its goal text and preview instead.
        Play.Click("skinPanel/scrollView/content/3");
        Assert.Equal("05", PlayerPrefs.GetString("skin"));
        Assert.Equal("破坏50层    0/50", Play.Text("skinPanel/condition/Text"));
        Assert.Equal("03", Play.Canvas.Find("skinPanel/showImage").GetComponent<Image>().sprite.name);

        // Back closes the panel within 0.3 s without ending the game, and the ball moves again.
        Play.Click("skinPanel/backBtn");
        Host.Run(0.3f);
        Assert.False(Play.Shown("skinPanel"));
        Assert.False(Manager.instance.over);
        Host.Run(0.5f);
        Assert.NotEqual(y, Ball.transform.position.y);
    }

    [Theory]
    [InlineData("day=1\nloginDate=yesterday", "01")]
    [InlineData("day=4\nloginDate=yesterday", "06")]
    [InlineData("day=6\nloginDate=yesterday", "14")]
    [InlineData("ads=2", "02")]
    [InlineData("ads=5", "05")]
    [InlineData("ads=15", "13")]
    [InlineData("destroy=50", "03")]
    [InlineData("destroy=400", "08")]
    [InlineData("destroy=4000", "12")]
    [InlineData("bestScore=2000", "04")]
    [InlineData("bestKeepPass=8", "07")]
    [InlineData("relive=10", "09")]
    [InlineData("shield=15", "10")]
    [InlineData("level=50", "11")]
    public void EachGoalUnlocksItsSkin(string reached, string id)
    {
        // Goals are checked on load, so each reached value in the save unlocks its skin at once.
        // "yesterday" is replaced by the real previous date so that a new login day is counted.
        Play.Scene("game", "skin=0\nskin_0=1\nlevel=1\nday=1\nloginDate=" + DateTime.Now.ToShortDateString() + "\n" + reached.Replace("yesterday", Yesterday) + "\n");
        Assert.Equal(1, PlayerPrefs.GetInt("skin_" + id));
        Assert.Equal("已拥有该皮肤", Ball.condition.desDict[id]);
        // The list index equals the skin number, so int.Parse(id) selects its entry.
        Assert.Equal(1, Item(int.Parse(id)).color.a);
        Assert.True(Play.Shown("btnBar/skinBtn/newSkin"));
    }

    [Fact]
    public void BelowItsGoalASkinShowsProgressAndTheSameLoginDateCountsNoDay()
    {
        // Destroy 49 is one short of the 50 goal, and today's loginDate keeps day at 1.
        Play.Scene("game", "skin=0\nskin_0=1\nlevel=1\nday=1\ndestroy=49\nloginDate=" + DateTime.Now.ToShortDateString() + "\n");
        Assert.Equal(1, PlayerPrefs.GetInt("day"));
        Assert.Equal("第二天登陆    1/2", Ball.condition.desDict["01"]);
        Assert.Equal("破坏50层    49/50", Ball.condition.desDict["03"]);
        Assert.Equal(0.5f, Item(3).color.a);
        Assert.False(Play.Shown("btnBar/skinBtn/newSkin"));
    }

    [Fact]
    public void AnUnlockHappensOnce()
    {
        // The badge shows on the first load. After a death and restart the skin stays unlocked and
        // the badge does not come back.
        Play.Scene("game", "skin=0\nskin_0=1\nlevel=1\ndestroy=50\nloginDate=" + DateTime.Now.ToShortDateString() + "\n");
        Assert.True(Play.Shown("btnBar/skinBtn/newSkin"));
        GameplayTests.Die();
        Host.Run(3);
        Play.Click("deathBg/restartBtn");
        Host.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("skin_03"));
        Assert.False(Play.Shown("btnBar/skinBtn/newSkin"));
    }
}

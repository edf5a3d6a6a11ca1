/*
 * Drives the ad flows through the game scene and checks what they write to Play.Output and which
 * PlayerPrefs counters they raise. Each test starts from Play.Scene, so the engine and the save
 * folder are fresh. Deaths come from the GameplayTests helpers. Ad availability is changed
 * mid-test through TGSDK calls and by clearing its rewardedScenes.
 */
using Together;
using UnityEngine;
using Xunit;

public class AdTests
{
    /// <summary>
    /// Resolved through Manager.instance on each read, so it always follows the player of the scene
    /// loaded last.
    /// </summary>
    static Player Ball { get { return Manager.instance.player; } }

    /// <summary>
    /// The panel is still hidden 0.9 s after the ball breaks and is shown by 1.1 s (see
    /// GameplayTests), hence the 1.1 s wait before asserting.
    /// </summary>
    static void DeathPanel()
    {
        GameplayTests.Die();
        Host.Run(1.1f);
        Assert.True(Play.Shown("deathBg"));
    }

    [Fact]
    public void ContinuePlaysARewardedAdAndTheBallPlaysOnOncePerRun()
    {
        Play.Scene("game");
        DeathPanel();
        Play.Click("deathBg/continueBtn");
        Assert.Contains("ad: " + Scenes.VideoScene, Play.Output);
        // Continuing reactivates the ball, clears the over flag and leaves it with negative speed,
        // the state the shield test also waits for after a hit it survives.
        Assert.True(Ball.gameObject.activeSelf);
        Assert.False(Manager.instance.over);
        Assert.True(Ball.speed < 0);
        Assert.Equal(1, PlayerPrefs.GetInt("relive"));
        Host.Run(0.5f);
        // After half a second only one Player-tagged object is left, so the four shatter fragments
        // a death spawns have gone.
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        Assert.False(Play.Shown("deathBg"));

        // A second death in the same run: continue is offered once per run, and restart is
        // accepted at once.
        GameplayTests.DiveOntoWrongColour();
        Play.Until(() => Manager.instance.over);
        Host.Run(1.1f);
        Assert.False(Play.Shown("deathBg/continueBtn"));
        Play.Click("deathBg/restartBtn");
    }

    [Fact]
    public void WithNoAdToShowContinueIsNotOfferedAndRestartIsPressableAtOnce()
    {
        Play.Scene("game");
        // Re-initialising the SDK with this argument leaves no rewarded video, so the death panel
        // shows only restart.
        TGSDK.Initialize("no ads loaded");
        DeathPanel();
        Assert.False(Play.Shown("deathBg/continueBtn"));
        Play.Click("deathBg/restartBtn");
    }

    [Fact]
    public void TheShieldAdGivesAShieldThatTurnsTheNextDeathIntoARebound()
    {
        Play.Scene("game");
        // One frame is needed before the shield button appears.
        Host.Frame();
        Assert.True(Play.Shown("adsShieldBtn"));
        Play.Click("adsShieldBtn");
        Assert.Contains("ad: " + Scenes.VideoScene, Play.Output);
        Assert.Equal(1, PlayerPrefs.GetInt("shield"));
        Assert.False(Play.Shown("adsShieldBtn"));
        Assert.True(Ball.transform.Find("shield").gameObject.activeSelf);

        // The first tap breaks the starter layer and rebounds off layer 1. The second dive would
        // kill, but the shield absorbs it and is hidden. The third dive ends the run.
        Play.Turn(1, Play.Kill);
        Play.Tap();
        Play.Until(() => Ball.speed < 0);
        GameplayTests.DiveOntoWrongColour();
        Play.Until(() => Ball.speed < 0);
        Assert.False(Manager.instance.over);
        Assert.False(Ball.transform.Find("shield").gameObject.activeSelf);
        GameplayTests.DiveOntoWrongColour();
        Play.Until(() => Manager.instance.over);
    }

    [Fact]
    public void TheShieldButtonStaysHiddenWhileShieldedOrPaused()
    {
        Play.Scene("game");
        Host.Frame();
        Play.Click("adsShieldBtn");
        // The loaded callback fires again, but the button must stay hidden while a shield is
        // active.
        TGSDK.AwardVideoLoadedCallback("another video");
        Assert.False(Play.Shown("adsShieldBtn"));

        Play.Scene("game");
        Host.Frame();
        // Opening the skin panel pauses the game, and the callback still must not show the button.
        Play.Click("btnBar/skinBtn");
        TGSDK.AwardVideoLoadedCallback("another video");
        Assert.False(Play.Shown("adsShieldBtn"));
    }

    [Fact]
    public void AdsClosedWithoutARewardGrantNothing()
    {
        Play.Scene("game");
        Host.Frame();
        Play.Click("adsShieldBtn");
        // An interstitial plays, but the shield count stays at 1, so interstitials grant nothing.
        Manager.instance.yomob.ShowCp();
        Assert.Contains("ad: YOUR_INTERSTITIAL_SCENE_ID", Play.Output);
        Assert.Equal(1, PlayerPrefs.GetInt("shield"));

        // With no rewarded scenes, both reward types finish without raising their counters.
        TGSDK.rewardedScenes.Clear();
        Manager.instance.yomob.ShowAds(Yomob.AdsType.Relive);
        Manager.instance.yomob.ShowAds(Yomob.AdsType.Shield);
        Assert.Equal(0, PlayerPrefs.GetInt("relive"));
        Assert.Equal(1, PlayerPrefs.GetInt("shield"));
    }

    [Fact]
    public void TheSkinAdUnlocksAfterA120SecondCountdownAndStartsItAgain()
    {
        Play.Scene("game");
        Play.Click("btnBar/skinBtn");
        Host.Frame();
        // The countdown starts at 120 s, and one frame later it reads 01:59. After 61 s it reads
        // 00:58 (119 − 61).
        Assert.Equal("01:59", Play.Text("skinPanel/adsBtn/Text"));
        Host.Run(61);
        Assert.Equal("00:58", Play.Text("skinPanel/adsBtn/Text"));
        // A press before zero plays no video and only animates the label's scale.
        Play.Click("skinPanel/adsBtn");
        Assert.DoesNotContain("ad: " + Scenes.VideoScene, Play.Output);
        Host.Run(0.5f);
        Assert.NotEqual(Vector3.one, Play.Canvas.Find("skinPanel/adsBtn/Text").localScale);
        // Another 60 s would take 58 s below zero, so the label holds at 00:00.
        Host.Run(60);
        Assert.Equal("00:00", Play.Text("skinPanel/adsBtn/Text"));
        Play.Click("skinPanel/adsBtn");
        Assert.Contains("ad: " + Scenes.VideoScene, Play.Output);
        Assert.Equal(1, PlayerPrefs.GetInt("ads"));
        // The paid press raises the ads counter, and the countdown restarts at 01:59.
        Host.Frame();
        Assert.Equal("01:59", Play.Text("skinPanel/adsBtn/Text"));
    }

    [Fact]
    public void TheAdSdkAndAnalyticsStartWithTheGame()
    {
        // The analytics channel and key are set as soon as the logo scene loads. After 3 s the ad
        // configuration and interstitial-ready labels have appeared, and the game scene is showing
        // the shield button.
        Play.Scene("logo");
        Assert.Equal("GooglePlay", Umeng.Analytics.channelId);
        Assert.Equal("YOUR_UMENG_APP_KEY", Umeng.Analytics.appKey);
        Host.Run(3);
        Assert.Contains(Host.Labels, l => l.Contains("广告配置数据获取成功") && l.Contains("静态插屏广告已经准备好"));
        Assert.True(Manager.instance.yomob.CouldShowAds());
        Assert.True(Play.Shown("adsShieldBtn"));
        Play.Tap();
        Host.Run(0.3f);
        Assert.Contains("ad: YOUR_BANNER_SCENE_ID", Play.Output);
    }
}

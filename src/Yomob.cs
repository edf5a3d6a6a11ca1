/*
 * Drives the Together TGSDK ad service. Start initializes it, requests ad configuration, lays out
 * a banner and registers callbacks. The public methods show an ad only when the service reports it
 * ready. Rewarded video rewards are routed through adsType, which ShowAds sets and the close
 * callback reads.
 */
using UnityEngine;

public class Yomob : MonoBehaviour {

	private string appID = "YOUR_TGSDK_APP_ID";
	private string videoID = "YOUR_VIDEO_SCENE_ID";
	private string cpID = "YOUR_INTERSTITIAL_SCENE_ID";
	private string bannerID = "YOUR_BANNER_SCENE_ID";

	public enum AdsType {
		Shield,
		Skin,
		Relive,
	}

	private	AdsType	adsType;

	//初始化参数1是第三方服务器上分配的appId
    void Start(){
        Together.TGSDK.Initialize (appID);
        //获取投放数据
        Together.TGSDK.PreloadAd();
        // The banner is screen width minus 200 wide, 100 in from the left, and 0.15625 of its
        // width tall, at y equal to screen height minus that height. A 1280 wide screen gives 1080
        // by 168.75.
        Together.TGSDK.SetBannerConfig(bannerID, "TGBannerNormal", 100, Screen.height - 0.15625f * (Screen.width - 200), Screen.width - 200, 0.15625f * (Screen.width - 200), 30);
        //预请求广告配置成功后的回调
        Together.TGSDK.PreloadAdSuccessCallback = delegate (string ret) {
            ShowInfo.ShowMsg ("广告配置数据获取成功:" + ret);
        };
        //预请求广告配置失败后的回调
        Together.TGSDK.PreloadAdFailedCallback = delegate (string error) {
            ShowInfo.ShowMsg ("广告配置数据获取失败:" + error);
        };

        //激励视频加载成功
        Together.TGSDK.AwardVideoLoadedCallback = delegate (string ret) {
            // A loaded rewarded video is what makes the shield button appear.
            Manager.instance.player.ui.ShowShieldBtn();
        };


        //广告成功展示的回调
        Together.TGSDK.AdShowSuccessCallback = delegate (string scene, string name) {
        };
        //广告展示失败后的回调
        Together.TGSDK.AdShowFailedCallback = delegate (string scene, string name, string error) {
        };
        //广告展示被关闭后的回调
        Together.TGSDK.AdCloseCallback = delegate (string scene, string name, bool award) {
            // Closing an ad without earning the award grants nothing.
            if (award == false) {
                return;
            }

            // adsType holds whichever type the latest ShowAds call stored.
            switch(adsType) {
                case AdsType.Shield:
                    Manager.instance.player.ui.ShieldAdsReward();
                    break;
                case AdsType.Skin:
                    Manager.instance.player.ui.skinPanel.SkinAdsReward();
                    break;
                case AdsType.Relive:
                    Manager.instance.player.Relive();
                    break;
            }
        };

        //静态插屏预加载成功的回调
        Together.TGSDK.InterstitialLoadedCallback = delegate (string ret) {
            ShowInfo.ShowMsg ("静态插屏广告已经准备好:" + ret);
        };
    }

    public bool	 CouldShowAds() {
    	return	Together.TGSDK.CouldShowAd(videoID);
    }

    public void	ShowAds(AdsType type) {
        // The type is stored before the readiness check, so it changes even when no ad is shown.
        adsType = type;
        if (Together.TGSDK.CouldShowAd(videoID)) {
            Together.TGSDK.ShowAd(videoID);
        }
	
    }

    public void	ShowCp() {
        if (Together.TGSDK.CouldShowAd(cpID)) {
            Together.TGSDK.ShowAd(cpID);
        }
    }

    public void ShowBanner() {
        if (Together.TGSDK.CouldShowAd(bannerID))
        {
            Together.TGSDK.ShowAd(bannerID);
        }
    }

    /// <summary>
    /// Unlike the show methods, closing skips any readiness check.
    /// </summary>
    public void CloseBanner() {
        Together.TGSDK.CloseBanner(bannerID);
    }

}

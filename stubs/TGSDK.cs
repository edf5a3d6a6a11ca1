// Stand-in of the ad SDK (Together.TGSDK): no network. Ads are ready on the frame after PreloadAd;
// ShowAd writes "ad: <scene>" and closes at once, with a reward only for the rewarded-video scenes
// that the host names (the ad server's setting).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Together
{
    public static class TGSDK
    {
        public static Action<string> PreloadAdSuccessCallback, PreloadAdFailedCallback, AwardVideoLoadedCallback, InterstitialLoadedCallback;
        public static Action<string, string> AdShowSuccessCallback;
        public static Action<string, string, string> AdShowFailedCallback;
        public static Action<string, string, bool> AdCloseCallback;

        /// <summary>The scene ids whose ads are rewarded videos.</summary>
        public static readonly HashSet<string> rewardedScenes = new HashSet<string>();
        static bool ready;

        public static void Initialize(string appID) { ready = false; }

        public static void PreloadAd()
        {
            Engine.nextFrame.Add(() =>
            {
                ready = true;
                PreloadAdSuccessCallback?.Invoke("ready");
                AwardVideoLoadedCallback?.Invoke("ready");
                InterstitialLoadedCallback?.Invoke("ready");
            });
        }

        public static void SetBannerConfig(string scene, string type, float x, float y, float width, float height, int interval)
        {
        }

        public static bool CouldShowAd(string scene) { return ready; }

        public static void ShowAd(string scene)
        {
            Console.WriteLine("ad: " + scene);
            AdShowSuccessCallback?.Invoke(scene, "ad");
            AdCloseCallback?.Invoke(scene, "ad", rewardedScenes.Contains(scene));
        }

        public static void CloseBanner(string scene) { Console.WriteLine("ad: banner closed"); }
    }
}

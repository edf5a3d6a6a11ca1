/*
 * Runs a skin-selection panel. Awake wires the back and ad buttons, fills the list with one
 * Inventory per skinDict entry, starts a 120-second ad cooldown and hides the panel. Opening it
 * sets Manager.instance.over, which halts the player, and animates the preview. The back button
 * fades out, clears over and restores the shield button. Ads are requested only once the cooldown
 * reaches zero.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SkinPanel : MonoBehaviour {

    private Button backBtn, adsBtn;
    public Image showImage;
    public Text conditionText;
    private Text adsText;
    private CanvasGroup canvasGroup;
    private Transform content;
    private Object inventory;
    public Dictionary<string, Inventory> inventoryDict = new Dictionary<string, Inventory>();
    public Inventory selectedInventory;
    /// <summary>
    /// True only during the first build, which adds entries without selecting any.
    /// </summary>
    private bool isInit = true;
    private int timer = 120;
    private int min, sec;
    private string s_sec;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        backBtn = transform.Find("backBtn").GetComponent<Button>();
        backBtn.onClick.AddListener(() => {
            Manager.instance.PlayAudio("click");
            canvasGroup.DOFade(0, 0.15f).onComplete = () => {
                Manager.instance.over = false;
                Manager.instance.player.ui.ShowShieldBtn();
                gameObject.SetActive(false);
                ResetTween();
            };
        });
        showImage = transform.Find("showImage").GetComponent<Image>();
        conditionText = transform.Find("condition/Text").GetComponent<Text>();
        content = transform.Find("scrollView/content");
        inventory = Resources.Load("Prefab/inventory", typeof(Object));
        adsBtn = transform.Find("adsBtn").GetComponent<Button>();
        adsBtn.onClick.AddListener(OnAdsClick);
        adsText = adsBtn.transform.Find("Text").GetComponent<Text>();
        InvokeRepeating("AdsTime", 0, 1);

        gameObject.SetActive(false);
        InsInventory();
    }

    void OnEnable() {
        Manager.instance.over = true;
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.15f);
        SetTween(Manager.instance.player.SkinID);
        ShowAdsBtn();
    }

    public void SetTween(string id) {
        ResetTween();
        ScaleTween();
        // These skin ids get only the periodic shake; all others also spin.
        if (!id.Equals("03") && !id.Equals("04") && !id.Equals("05") && !id.Equals("12") && !id.Equals("13") && !id.Equals("14")) {
            RotateTween();
        }
    }

    public void RotateTween() {
        // Adds one degree around Z every 0.05 s in an endless incremental loop, which is 20
        // degrees per second.
        showImage.transform.DOLocalRotate(Vector3.forward, 0.05f).SetLoops(-1, LoopType.Incremental);
    }

    public void ScaleTween() {
        // First shake after 1 to 2 s, then every 4, 5 or 6 s, since the integer overload excludes
        // 7.
        InvokeRepeating("ShakeScale", Random.Range(1f, 2f), Random.Range(4, 7));
    }

    private void ShakeScale() {
        showImage.transform.DOShakeScale(2, 0.1f, 7, 90, true);
    }

    public void ResetTween() {
        CancelInvoke("ShakeScale");
        // Rewinding returns the image to its starting pose before the tweens are killed, so the
        // next skin starts unrotated and unscaled.
        showImage.transform.DORewind();
        showImage.transform.DOKill();
    }

    private void InsInventory() {
        string skinID = PlayerPrefs.GetString("skin");
        foreach (var key in Manager.instance.skinDict.Keys) {
            var obj = Instantiate(inventory, content) as GameObject;
            var iv = obj.GetComponent<Inventory>();
            iv.SetInfo(key, Manager.instance.skinDict[key], this);
            inventoryDict.Add(key, iv);
            if (!isInit) {
                if (key.Equals(skinID)) {
                    iv.OnBtnClick();
                }
            }
        }
        isInit = false;
    }

    private void ShowAdsBtn() {
        if (Manager.instance.yomob.CouldShowAds()) {
            adsBtn.gameObject.SetActive(true);
        } else {
            adsBtn.gameObject.SetActive(false);
        }
    }

    private void OnAdsClick() {
        if (timer > 0) {
            // While the cooldown runs, the label pulses instead; six yoyo loops of 0.1 s end back
            // at the starting scale.
            adsText.transform.DOScale(1.2f, 0.1f).SetLoops(6, LoopType.Yoyo);
            return;
        }
        Manager.instance.yomob.ShowAds(Yomob.AdsType.Skin);
    }

    public void SkinAdsReward() {
        timer = 120;
        InvokeRepeating("AdsTime", 0, 1);
        PlayerPrefs.SetInt("ads", PlayerPrefs.GetInt("ads") + 1);
        Manager.instance.player.condition.AdsAchievement();
    }

    private void AdsTime() {
        if (timer <= 0) {
            CancelInvoke("AdsTime");
            return;
        }
        timer--;
        min = timer / 60;
        sec = timer % 60;
        // Pads seconds to two digits, so 75 gives "01:15". Because the first tick decrements from
        // 120, min never exceeds 1 and one leading zero suffices, and the first display is
        // "01:59".
        s_sec = sec > 9 ? sec.ToString() : "0" + sec;
        adsText.text = "0" + min + ":" + s_sec;
    }

    void Update() {
    }
}

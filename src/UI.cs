/*
 * Runs the game's HUD: the level progress slider, score and best-score texts, the start prompt and
 * button bar, the death panel with continue and restart, the level-passed button and an ad shield
 * button. Public methods take gameplay events (score, progress, start, pass, death, shield), and
 * the button handlers call back into Manager, its player and its yomob ad object. StartLevel is
 * the shared reset, run from Start, after a restart and before the next level loads. Several
 * tweens are killed or rewound before they replay, so a repeated trigger starts from the original
 * values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// UI脚本
public class UI : MonoBehaviour
{
	/// <summary>
	/// Its value is the fraction of the level's units passed, from 0 at level start to 1 when all
	/// are passed.
	/// </summary>
	Slider slider;
	Image playerImage;							// 玩家显示
	Text curLevel;								// 当前关卡文本
	Text nextLevel;								// 下一关文本
	Text curScoreText;							// 当前分数文本
	Text bestScoreText;							// 最好成绩文本
	Transform btnBar;
	Button musicBtn;							// 音乐按钮
	Button skinBtn;								// 皮肤按钮
	Text playText;
	public GameObject newSkin;					// 新皮肤图标
	CanvasGroup deathBg;						// 死亡界面
	Button continueBtn, restartBtn;				// 死亡界面按钮
	Image timerImage, musicImage;				// timerImage:观看视频继续的计时器显示  musicImage:音乐开关图片
	Sprite[] musicSprites = new Sprite[2];		// 音乐图片
	Button nextLevelBtn;						// 过关按钮
	Button adsShieldBtn;						// 广告护盾按钮
	Image adsShieldBtnImage;
	/// <summary>
	/// Accumulates across levels; it is set back to 0 only after a restart, once StartLevel has
	/// compared it with the best score.
	/// </summary>
	public int score = 0;						// 当前分数
	int bestScore;								// 最佳分数
	/// <summary>
	/// StartGame does nothing while this is true.
	/// </summary>
	public bool showingUI;
	/// <summary>
	/// Scale difference between the HUD icon and the player, taken in Awake; PlayerImageMove adds
	/// it back so the icon follows the player's size changes.
	/// </summary>
	Vector3 playerOffset;
	Text passScoreText;							// 一个单位中分数文本
	Text keepPassText, keepPass;				// 连过的次数文本
	Text congratulation;						// 祝贺文本
	Tweener curLevelTweener, nextLevelTweener;
	public SkinPanel skinPanel;					// 皮肤面板
	/// <summary>
	/// The "+N" popup rises 150 units above its resting position.
	/// </summary>
	Vector2 passScoreOffset = new Vector2(0, 150);
	Vector2 passScorePos;
	/// <summary>
	/// Both streak texts slide 150 units left from their resting positions.
	/// </summary>
	Vector2 keepPassOffset = new Vector2(-150, 0);
	Vector2 keepPassPos, keepPassTextPos;
	/// <summary>
	/// Blocks repeat next-level clicks until LoadingNextLevel has finished.
	/// </summary>
	bool isLoading;

	void Awake()
    {
		// Every path below must exist under this object: Find returns null otherwise and the
		// following GetComponent call throws.
		slider = transform.Find("progress").GetComponent<Slider>();
		curLevel = slider.transform.Find("curLevel/Text").GetComponent<Text>();
		nextLevel = slider.transform.Find("nextLevel/Text").GetComponent<Text>();
		curScoreText = slider.transform.Find("curScoreText").GetComponent<Text>();
		bestScoreText = slider.transform.Find("bestScoreText").GetComponent<Text>();
		playerImage = slider.transform.Find("bar/Image/playerImage").GetComponent<Image>();
		btnBar = transform.Find("btnBar");
		playText = transform.Find("playText").GetComponent<Text>();
		musicBtn = btnBar.Find("musicBtn").GetComponent<Button>();
		skinBtn = btnBar.Find("skinBtn").GetComponent<Button>();
		newSkin = skinBtn.transform.Find("newSkin").gameObject;
		musicBtn.onClick.AddListener(OnMusicClick);
		skinBtn.onClick.AddListener(OnSkinClick);

		nextLevelBtn = transform.Find("nextLevelBtn").GetComponent<Button>();
		nextLevelBtn.onClick.AddListener(OnNextLevelClick);

		deathBg = transform.Find("deathBg").GetComponent<CanvasGroup>();
		continueBtn = deathBg.transform.Find("continueBtn").GetComponent<Button>();
		restartBtn = deathBg.transform.Find("restartBtn").GetComponent<Button>();
		continueBtn.onClick.AddListener(OnContinueClick);
		restartBtn.onClick.AddListener(OnRestartClick);
		timerImage = continueBtn.transform.Find("timerImage").GetComponent<Image>();
		musicImage = musicBtn.GetComponent<Image>();
		// Index 1 is shown when Manager.instance.Music is 1 and index 0 otherwise, so the array
		// order must match those values.
		musicSprites[0] = Resources.Load("Texture/无声", typeof(Sprite)) as Sprite;
		musicSprites[1] = Resources.Load("Texture/有声", typeof(Sprite)) as Sprite;

		// Needs Manager.instance.player to be assigned before this Awake runs.
		playerOffset = playerImage.transform.localScale - Manager.instance.player.transform.localScale;
		passScoreText = transform.Find("passScoreText").GetComponent<Text>();
		// The popup texts start fully transparent and only appear while animated; their start
		// positions are stored so each animation can reset to them.
		passScoreText.color = new Color(1,1,1,0);
		passScorePos = passScoreText.rectTransform.anchoredPosition;
		keepPass = transform.Find("keepPass").GetComponent<Text>();
		keepPassText = transform.Find("keepPassText").GetComponent<Text>();
		keepPass.color = new Color(1,1,1,0);
		keepPassText.color = new Color(1,1,1,0);
		keepPassPos = keepPass.rectTransform.anchoredPosition; keepPassTextPos = keepPassText.rectTransform.anchoredPosition;
		congratulation = transform.Find("congratulation").GetComponent<Text>();

		skinPanel = transform.Find("skinPanel").GetComponent<SkinPanel>(); skinPanel.gameObject.SetActive(true);
		adsShieldBtn = transform.Find("adsShieldBtn").GetComponent<Button>();
		adsShieldBtnImage = adsShieldBtn.GetComponent<Image>();
		adsShieldBtn.onClick.AddListener(OnAdsShieldClick);
	}

	void Start()
	{
		curLevel.text = Manager.instance.Level.ToString();
		nextLevel.text = (Manager.instance.Level + 1).ToString();
		slider.value = 0;
		// PlayerPrefs returns 0 when no best score has been saved yet.
		bestScore = PlayerPrefs.GetInt("bestScore");
		bestScoreText.text = bestScore.ToString();

		// StartLevel replaces the plain number just written with the labelled best-score text.
		StartLevel();

		if (Manager.instance.Music == 1) {
			musicImage.sprite = musicSprites[1];
		} else {
			musicImage.sprite = musicSprites[0];
		}
		musicImage.SetNativeSize();
	}

	public void UpdateScore(int keepPass)
	{
		if (keepPass == 0) return;

		// Level times the triangular number of the streak: level 3 with keepPass 4 gives 3 * 4 *
		// 2.5 = 30, and a single pass at level 3 gives 3.
		int add = (int)(Manager.instance.Level * keepPass * ((keepPass + 1) * 0.5f));
		score += add;
		curScoreText.text = score.ToString();
		ShowAddScore(add);

		// 如果keepPass小于2，不显示连关次数，以及相关效果
		if (keepPass < 2) return;

		StartCoroutine(ShowKeepPass(keepPass));
		// The longest streak is kept in PlayerPrefs across sessions.
		if (keepPass > PlayerPrefs.GetInt("bestKeepPass")) PlayerPrefs.SetInt("bestKeepPass", keepPass);
	}

	public void UpdateSlider(int curPass)
	{
		// The float cast avoids integer division: 3 of 12 units gives 0.25, not 0.
		slider.value = (float)curPass / Manager.instance.totalUnits;
	}

	// 显示增加分数
	void ShowAddScore(int addScore)
    {
		passScoreText.text = "+ " + addScore;
		// Stops fades still running on the text and puts it back at its start, so a quick second
		// score restarts the popup.
		passScoreText.DOKill();
		passScoreText.rectTransform.anchoredPosition = passScorePos;
		passScoreText.DOFade(1, 0);
		// Rises over 0.4 s, then fades out over 0.1 s.
		passScoreText.rectTransform.DOAnchorPos(passScorePos + passScoreOffset, 0.4f).onComplete = delegate {
			passScoreText.DOFade(0, 0.1f);
		};
    }

	// 显示连过 如果连过次数大于等于2就会被调用
	IEnumerator ShowKeepPass(int keepPass)
    {
		// this.keepPass is the label Text field; the parameter with the same name is the streak
		// count shown as "xN".
		this.keepPass.DOKill();
		this.keepPass.rectTransform.anchoredPosition = keepPassPos;
		this.keepPass.DOFade(1, 0);
		this.keepPass.rectTransform.DOAnchorPos(keepPassPos + keepPassOffset, 0.15f).SetEase(Ease.InQuad);
		// The "xN" count follows the label 0.05 s later, holds 0.3 s, pulses to 1.1 and back, then
		// both texts fade out together.
		yield return new WaitForSeconds(0.05f);
		keepPassText.text = "x" + keepPass;
		keepPassText.DOKill();
		keepPassText.rectTransform.anchoredPosition = keepPassTextPos;
		keepPassText.DOFade(1, 0);
		keepPassText.rectTransform.DOAnchorPos(keepPassTextPos + keepPassOffset, 0.1f).SetEase(Ease.InQuad);
		yield return new WaitForSeconds(0.3f);
		keepPassText.transform.localScale = new Vector3(1, 1);
		keepPassText.transform.DOScale(new Vector3(1.1f, 1.1f), 0.1f).onComplete = delegate {
			keepPassText.transform.DOScale(new Vector3(1, 1), 0.1f).onComplete = delegate {
				keepPassText.DOFade(0, 0.1f);
				this.keepPass.DOFade(0, 0.1f);
			};
		};
	}

	// 过关
	public IEnumerator PassLevel()
    {
		// These pulses loop forever; the tweeners are stored so OnNextLevelClick can kill them.
		curLevelTweener = curLevel.transform.DOScale(1.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
		nextLevelTweener = nextLevel.transform.DOScale(1.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);

		yield return new WaitForSeconds(0.5f);

		// 进度请打开按钮显示，播放一个按钮弹出的动画
		nextLevelBtn.transform.localEulerAngles = new Vector3(0, 180, 0);
		nextLevelBtn.transform.DORotate(Vector3.zero, 0.1f);
		nextLevelBtn.transform.localScale = new Vector3(0, 1, 1);
		nextLevelBtn.gameObject.SetActive(true);
		nextLevelBtn.transform.DOScaleX(1.2f, 0.2f).SetEase(Ease.OutQuart).onComplete = delegate {
			nextLevelBtn.transform.DOScaleX(1f, 0.1f).SetEase(Ease.OutQuart);
		};

		// player的图标上移
		playerImage.rectTransform.anchoredPosition = new Vector2(playerImage.rectTransform.anchoredPosition.x, playerImage.rectTransform.sizeDelta.y / 2);

		// 显示祝贺文本
		congratulation.DOFade(1, 0);
		congratulation.gameObject.SetActive(true);
		// After rising 200 units and fading, the text is hidden and moved back down 200 with a
		// zero-length tween, so the next pass starts from the same spot.
		congratulation.rectTransform.DOAnchorPosY(congratulation.rectTransform.anchoredPosition.y + 200, 1).onComplete = delegate {
			congratulation.DOFade(0, 0.1f).onComplete = delegate {
				congratulation.gameObject.SetActive(false);
				congratulation.rectTransform.DOAnchorPosY(congratulation.rectTransform.anchoredPosition.y - 200, 0);
			};
		};
	}

	// 开始关卡
	void StartLevel()
    {
		// 如果是第一关就打开左右滑动图片的提示
		if (Manager.instance.Level == 1) transform.Find("guide").gameObject.SetActive(true);
		else {
			// 不是第一关时 如果提示还是活动的就将其缩小直到隐藏
			Transform t = transform.Find("guide");
			// The guide shrinks out only if it is still showing from level 1.
			if (t.gameObject.activeSelf) t.DOScaleX(0, 0.15f).SetEase(Ease.OutCubic).onComplete = delegate {
				t.gameObject.SetActive(false);
			};
		}

		// The best score is saved here, so it is also updated each time a new level starts, not
		// only after a death.
		if (score > bestScore) {
			bestScore = score;
			PlayerPrefs.SetInt("bestScore", bestScore);
		}

		// 打开阶段初显示的文本
		bestScoreText.text = "最高得分：" + bestScore.ToString();
		bestScoreText.gameObject.SetActive(true);
		bestScoreText.transform.localScale = new Vector3(1, 1, 1);
		curLevel.text = Manager.instance.Level.ToString();
		nextLevel.text = (Manager.instance.Level + 1).ToString();
		// Resets progress for the new level to empty.
		slider.value = 0;
	}

	// 音乐点击
	void OnMusicClick()
    {
		// Music toggles between 0 and 1; the click sound plays only on the branch that turns music
		// on.
		if (Manager.instance.Music == 0) {
			Manager.instance.Music = 1;
			musicImage.sprite = musicSprites[1];
			musicImage.SetNativeSize();
			Manager.instance.PlayAudio("click");
		} else {
			Manager.instance.Music = 0;
			musicImage.sprite = musicSprites[0];
			musicImage.SetNativeSize();
		}
	}

	// 皮肤点击
	void OnSkinClick()
    {
		Manager.instance.PlayAudio("click");
		skinPanel.gameObject.SetActive(true);
	}

	// 点击继续按钮
	void OnContinueClick()
    {
		// The death panel closes at once, without waiting for the ad.
		Manager.instance.yomob.ShowAds(Yomob.AdsType.Relive);
		deathBg.gameObject.SetActive(false);
	}

	// 点再试一次按钮
	void OnRestartClick()
    {
		Manager.instance.PlayAudio("click");
		// Player reload and restart run immediately; the UI reset waits for the 0.15 s panel fade.
		Manager.instance.player.LoadLevel();		// 调用玩家的加载关卡
		Manager.instance.player.Restart();			// 玩家重新开始
		// 关掉复活界面
		deathBg.DOFade(0, 0.15f).SetEase(Ease.OutQuad).onComplete = delegate {
			deathBg.gameObject.SetActive(false);
			// StartGame deactivated these two, so they are turned back on before their pop
			// animation.
			if (!playText.gameObject.activeSelf) {
				playText.gameObject.SetActive(true);
				btnBar.gameObject.SetActive(true);
			}
			playText.transform.DOScaleX(1.2f, 0.2f).SetEase(Ease.InQuad).onComplete = delegate {
				playText.transform.DOScaleX(1, 0.1f).SetEase(Ease.OutQuart);
			};
			btnBar.transform.DOScaleX(1.2f, 0.2f).SetEase(Ease.InQuad).onComplete = delegate {
				btnBar.transform.DOScaleX(1, 0.1f).SetEase(Ease.OutQuart);
			};
			// The score is reset inside the fade callback, after StartLevel compares it with the
			// best, so the dead run's score is recorded first.
			StartLevel();
			score = 0;
			ShowInfo.ShowMsg("执行显示静态插屏order");
			Manager.instance.yomob.ShowCp();
		};
		// Runs before the fade finishes, so the shield button is judged on the player state right
		// after Restart.
		Manager.instance.yomob.CloseBanner();
		ShowShieldBtn();
	}

	// 开始游戏
	public void StartGame()
    {
		if (showingUI) return;

		showingUI = false;
		newSkin.SetActive(false);
		// All three shrink in 0.15 s, but only btnBar's callback hides them and shows the banner,
		// so the durations must stay equal.
		bestScoreText.transform.DOScaleX(0, 0.15f).SetEase(Ease.OutCubic);
		playText.transform.DOScaleX(0, 0.15f).SetEase(Ease.OutCubic);
		btnBar.transform.DOScaleX(0, 0.15f).SetEase(Ease.OutCubic).onComplete = delegate {
			bestScoreText.gameObject.SetActive(false);
			playText.gameObject.SetActive(false);
			btnBar.gameObject.SetActive(false);

			Manager.instance.yomob.ShowBanner();
		};
	}

	// 死亡界面
	public IEnumerator Death()
    {
		// player图标上移
		playerImage.rectTransform.anchoredPosition = new Vector2(playerImage.rectTransform.anchoredPosition.x, playerImage.rectTransform.sizeDelta.y / 2);
		// The panel opens 1 s after the death.
		yield return new WaitForSeconds(1);
		// Alpha, timer fill and earlier tweens are all reset so the panel replays from the start
		// on every death.
		deathBg.alpha = 0;
		timerImage.fillAmount = 0;
		timerImage.DORewind(true);
		deathBg.DORewind(true);
		// The restart button stays invisible and unclickable until ShowRestartBtn runs.
		CanvasGroup c = restartBtn.GetComponent<CanvasGroup>();
		c.alpha = 0;
		c.interactable = false;
		// 打开死亡界面
		if (!deathBg.gameObject.activeSelf) deathBg.gameObject.SetActive(true);

		// 如果没有使用复活并且可以产生广告
		if (!Manager.instance.player.useRelive && Manager.instance.yomob.CouldShowAds()) {
			continueBtn.gameObject.SetActive(true);
			StartCoroutine(ShowRestartBtn(c, 1.7f));				// 显示继续按钮 延迟后显示重新开始按钮并开始交互
		} else {
			continueBtn.gameObject.SetActive(false);
			StartCoroutine(ShowRestartBtn(c, 0));				   // 否则隐藏继续按钮 立即显示重新开始按钮并开始交互
		}

		// After the 0.2 s fade-in the timer ring fills linearly over 5 s.
		deathBg.DOFade(1, 0.2f).SetEase(Ease.InCubic).onComplete = delegate { timerImage.DOFillAmount(1, 5f).SetEase(Ease.Linear); };
	}

	IEnumerator ShowRestartBtn(CanvasGroup c, float delay)
    {
		yield return new WaitForSeconds(delay);
		c.interactable = true;
		c.DORewind(true);
		c.DOFade(1, 0.15f).SetEase(Ease.InQuad);
	}

	// 玩家图标下移
	public void PlayerImageMove()
    {
		// The step uses Time.fixedDeltaTime, so each call moves the icon by speed * 100 times the
		// fixed step.
		playerImage.rectTransform.Translate(Vector3.down * Time.fixedDeltaTime * Manager.instance.player.speed * 100);
		playerImage.transform.localScale = Manager.instance.player.transform.localScale + playerOffset;
		// With positive speed the icon is clamped at y = 0; with zero or negative speed there is
		// no clamp.
		if (Manager.instance.player.speed > 0)
			if (playerImage.rectTransform.anchoredPosition.y < 0) playerImage.rectTransform.anchoredPosition = new Vector2(playerImage.rectTransform.anchoredPosition.x, 0);
    }

	// 胜利下一关点击
	void OnNextLevelClick()
    {
		if (isLoading) return;

		Manager.instance.PlayAudio("click");
		isLoading = true;
		// The button swells then shrinks away, taking 0.3 s before loading starts.
		nextLevelBtn.transform.DOScaleX(1.2f, 0.15f).SetEase(Ease.OutCubic).onComplete = delegate {
			nextLevelBtn.transform.DOScaleX(0, 0.15f).SetEase(Ease.InCubic).onComplete = delegate {
				StartCoroutine(LoadingNextLevel());
			};
		};
		// Stops the endless pulses started in PassLevel and eases both numbers back to normal
		// size.
		curLevelTweener.Kill();	nextLevelTweener.Kill();
		curLevel.transform.DOScale(1, 0.2f);
		nextLevel.transform.DOScale(1, 0.2f);
	}

	IEnumerator LoadingNextLevel()
    {
		// StartLevel runs before the level loads, then the unit angle list is cleared, and
		// isLoading is released last.
		yield return new WaitForSeconds(0.2f);
		StartLevel();
		Manager.instance.ClearCreateUnitAngles();
		Manager.instance.player.LoadLevel();
		nextLevelBtn.gameObject.SetActive(false);
		isLoading = false;
	}

	public void ShowShieldBtn()
    {
		// 打开护盾按钮
		if (!Manager.instance.over && !Manager.instance.player.getShield && Manager.instance.yomob.CouldShowAds()) {
			// An already visible button keeps its running pulse instead of restarting it.
			if (adsShieldBtn.gameObject.activeSelf) return;
			adsShieldBtn.gameObject.SetActive(true);
			// Rewinding before killing puts scale and alpha back to their original values, so the
			// new loops start from there.
			adsShieldBtn.transform.DORewind(true);
			adsShieldBtn.transform.DOKill(false);
			adsShieldBtnImage.DORewind(true);
			adsShieldBtnImage.DOKill(false);
			adsShieldBtn.transform.DOScale(1.02f, 0.3f).SetLoops(-1, LoopType.Yoyo);
			adsShieldBtnImage.DOFade(0.8f, 0.3f).SetLoops(-1, LoopType.Yoyo);
		} else {
			adsShieldBtn.gameObject.SetActive(false);
		}
    }

	// 点击获免护盾
	void OnAdsShieldClick()
    {
		Manager.instance.yomob.ShowAds(Yomob.AdsType.Shield);
		// The button hides as soon as the ad is requested; ShieldAdsReward grants the shield and
		// does not touch the button.
		adsShieldBtn.gameObject.SetActive(false);
    }

	public void ShieldAdsReward()
    {
		Manager.instance.player.GetShield();
    }
}

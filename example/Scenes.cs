// The host's part of the game: blank placeholder assets, named as the scripts load them, and the
// "logo" and "game" scenes with the objects and components that the scripts look up.
using System;
using System.Linq;
using System.Reflection;
using Together;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>This app's rewarded-video scene on the ad server (Yomob's videoID).</summary>
    public const string VideoScene = "YOUR_VIDEO_SCENE_ID";

    public static void Register()
    {
        // The TGSDK used here grants a reward on close only for scenes in rewardedScenes, so this
        // entry is what makes ShowAd(VideoScene) pay out.
        TGSDK.rewardedScenes.Add(VideoScene);
        Assets();
        Host.Scene("logo", Logo);
        Host.Scene("game", Game);
    }

    /// <summary>
    /// A null parent leaves the object at the root. The components are added in the order given,
    /// and the Game scene relies on that order for Start and Awake.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// RectTransform goes first, so every UI object gets a rect transform; the cast to
    /// RectTransform on playerImage depends on this.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        return Node(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static void Assets()
    {
        // Two identical prefabs are built, registered as "Prefab/unit_0" and "Prefab/unit_1".
        for (int u = 0; u < 2; u++)
        {
            // Twelve pieces round the axis, child i turned i*30 degrees; each piece is a flat box at
            // radius 1 on the -z side, wide enough to leave no gap.
            var unit = Node("unit", null, typeof(Unit));
            for (int i = 0; i < 12; i++)
            {
                var holder = Node(i.ToString(), unit.transform);
                holder.transform.localEulerAngles = new Vector3(0, i * 30, 0);
                var piece = Node("piece", holder.transform, typeof(MeshRenderer), typeof(MeshCollider));
                piece.transform.localPosition = new Vector3(0, 0, -1);
                // The pieces sit 30 degrees apart at radius 1, so neighbouring centres are about
                // 2π/12 ≈ 0.52 apart. A width of 0.6 therefore overlaps each neighbour slightly.
                piece.transform.localScale = new Vector3(0.6f, 0.1f, 0.5f);
            }
            Host.Asset("Prefab/unit_" + u, unit);
        }
        var inventory = Ui("inventory", null, typeof(Image), typeof(Button), typeof(Inventory));
        // The inventory root keeps its Image component but disabled; the visible picture is the
        // child "item".
        inventory.GetComponent<Image>().enabled = false;
        Ui("item", inventory.transform, typeof(Image));
        Host.Asset("Prefab/inventory", inventory);
        Host.Asset("Prefab/spurting", Node("spurting", null, typeof(SpriteRenderer)));
        foreach (var path in new[] { "ModelMaterial/material_0", "ModelMaterial/material_1", "PlayerMaterial/effect" })
        {
            Host.Asset(path, new Material());
        }
        // Two-digit skin names run from "01" to "14".
        var skins = Enumerable.Range(1, 14).Select(i => i.ToString("00")).ToList();
        // This covers "Texture/Skin/0" plus the 14 numbered skins, the ten backgrounds
        // "Texture/Bg/0" to "Texture/Bg/9", the two named textures, and four split sprites per
        // skin, e.g. "Texture/Split/03/2". That makes 15 + 10 + 2 + 56 = 83 sprites.
        foreach (var path in skins.Select(s => "Texture/Skin/" + s).Prepend("Texture/Skin/0")
            .Concat(Enumerable.Range(0, 10).Select(i => "Texture/Bg/" + i))
            .Concat(new[] { "Texture/无声", "Texture/有声" })
            .Concat(skins.SelectMany(s => Enumerable.Range(0, 4).Select(i => "Texture/Split/" + s + "/" + i))))
        {
            Host.Asset(path, new Sprite());
        }
        foreach (var clip in new[] { "block", "passLevel", "rebound", "ballRebound", "shatter", "click" })
        {
            Host.Asset("Music/" + clip, new AudioClip());
        }
    }

    static void Logo()
    {
        var canvas = Ui("Canvas", null, typeof(Canvas), typeof(LogoUI));
        var pieces = new Image[9];
        for (int i = 0; i < 9; i++)
        {
            // The nine pieces start fully transparent, so nothing shows until LogoUI fades them
            // in.
            pieces[i] = Ui("logo_" + i, canvas.transform, typeof(Image)).GetComponent<Image>();
            pieces[i].color = new Color(1, 1, 1, 0);
            // Index i maps to column i % 3 and row i / 3 on a 150-unit grid centred on the origin.
            // For example, i = 0 lands at (-150, -150), i = 5 at (0, 0) and i = 8 at (150, 150).
            pieces[i].transform.localPosition = new Vector3(i % 3 * 150 - 150, i / 3 * 150 - 150);
        }
        // Set as Unity's scene loader sets a serialized field.
        typeof(LogoUI).GetField("img_ShakeArr", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(canvas.GetComponent<LogoUI>(), pieces);
        // The channel is assigned right after AddComponent, before UM gets its first update.
        Node("UM", null, typeof(UM)).GetComponent<UM>().channel = Channel.GooglePlay;
    }

    static void Game()
    {
        var camera = Node("Main Camera", null, typeof(Camera), typeof(CameraFollow), typeof(AudioSource));
        // The tag is what lets Camera.main find this camera.
        camera.tag = "MainCamera";
        Node("cylinder", camera.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().material = new Material { name = "cylinder" };
        Node("bg", camera.transform, typeof(SpriteRenderer));
        camera.transform.position = new Vector3(0, 3, -8);

        // Condition comes before Player, so that its Start runs first.
        var ball = Node("ball", null, typeof(MeshRenderer), typeof(Rigidbody), typeof(Condition), typeof(Player));
        ball.tag = "Player";
        ball.GetComponent<MeshRenderer>().material = new Material { name = "ball" };
        // With gravity off, the stepped physics moves the ball only by the velocity the scripts
        // give it.
        ball.GetComponent<Rigidbody>().useGravity = false;
        Node("effect", ball.transform, typeof(ParticleSystem));
        Node("skin", ball.transform, typeof(SpriteRenderer));
        Node("chip", ball.transform, typeof(SpriteRenderer));
        Node("shield", ball.transform, typeof(ParticleSystem)).SetActive(false);
        // At (0, 1, -1) the ball is straight above the local position of child 0's piece, for a
        // unit placed at the origin.
        ball.transform.position = new Vector3(0, 1, -1);
        ball.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

        Node("passParticle", null, typeof(ParticleSystem)).tag = "Finish";
        // The particle and SDK objects are found by tag, so the tags must match the strings the
        // scripts search for.
        Node("SDK", null, typeof(Yomob), typeof(ShowInfo)).tag = "SDK";
        // Before the Canvas, so that Manager's Awake runs before UI's.
        Node("Manager", null, typeof(Manager), typeof(ColorManager));
        Node("EventSystem", null, typeof(EventSystem));

        var canvas = Ui("Canvas", null, typeof(Canvas), typeof(UI)).transform;
        var progress = Ui("progress", canvas, typeof(Slider)).transform;
        Label("Text", Ui("curLevel", progress).transform, "");
        Label("Text", Ui("nextLevel", progress).transform, "");
        Label("curScoreText", progress, "0");
        Label("bestScoreText", progress, "");
        var playerImage = Ui("playerImage", Ui("Image", Ui("bar", progress).transform).transform, typeof(Image));
        ((RectTransform)playerImage.transform).sizeDelta = new Vector2(60, 60);

        var btnBar = Ui("btnBar", canvas).transform;
        Ui("musicBtn", btnBar, typeof(Button), typeof(Image));
        Ui("newSkin", Ui("skinBtn", btnBar, typeof(Button)).transform).SetActive(false);
        Label("playText", canvas, "Tap to play");
        Ui("nextLevelBtn", canvas, typeof(Button)).SetActive(false);

        // deathBg is built complete and then deactivated. While it is hidden, Click refuses
        // continueBtn and restartBtn. restartBtn has its own CanvasGroup, which can also block
        // clicks through its interactable flag.
        var deathBg = Ui("deathBg", canvas, typeof(CanvasGroup));
        Ui("timerImage", Ui("continueBtn", deathBg.transform, typeof(Button)).transform, typeof(Image));
        Ui("restartBtn", deathBg.transform, typeof(Button), typeof(CanvasGroup));
        deathBg.SetActive(false);

        Label("passScoreText", canvas, "");
        Label("keepPass", canvas, "combo");
        Label("keepPassText", canvas, "");
        Label("congratulation", canvas, "Congratulations!").gameObject.SetActive(false);

        // The skin panel, the shield ad button and the guide all start inactive. Show leaves them
        // out until the scripts activate them.
        var skinPanel = Ui("skinPanel", canvas, typeof(SkinPanel), typeof(CanvasGroup));
        Ui("backBtn", skinPanel.transform, typeof(Button));
        Ui("showImage", skinPanel.transform, typeof(Image));
        Label("Text", Ui("condition", skinPanel.transform).transform, "");
        Ui("content", Ui("scrollView", skinPanel.transform).transform);
        Label("Text", Ui("adsBtn", skinPanel.transform, typeof(Button)).transform, "");
        skinPanel.SetActive(false);

        Ui("adsShieldBtn", canvas, typeof(Button), typeof(Image)).SetActive(false);
        Ui("guide", canvas).SetActive(false);
    }
}

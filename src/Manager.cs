/*
 * Holds game-wide state and builds each level as a vertical stack of unit layers. Awake loads
 * prefabs, materials, skin sprites and audio clips from Resources, finds scene objects and seeds
 * first-run PlayerPrefs; Start then calls LoadLevel. LoadLevel applies the level's theme, reads
 * the level's text file into levelData and creates the first eleven layers; later CreateUnit calls
 * add further layers, each one unitGap lower, up to the final reward layer.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicKey
{
    public const string block = "block";
    public const string passLevel = "passLevel";
    public const string rebound = "rebound";
    public const string ballRebound = "ballRebound";
    public const string shatter = "shatter";
}

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Condition and Inventory reach game state through it.
    /// </summary>
    public static Manager instance;

    /// <summary>
    /// Backed by PlayerPrefs, so the level survives restarts and Condition's level check reads the
    /// same value.
    /// </summary>
    public int Level
    {
        get { return PlayerPrefs.GetInt("level"); }
        set { PlayerPrefs.SetInt("level", value); }
    }

    private Material cylinderM;
    private SpriteRenderer bgSprite;
    public ColorManager colorManager;

    private GameObject[] units = new GameObject[2];
    public Material[] modelMaterials = new Material[2];

    public const float unitGap = 0.5f;
    /// <summary>
    /// Layer n sits at y = -n × 0.5, e.g. count 3 gives -1.5.
    /// </summary>
    private float Ypos
    {
        get { return -curUnitCount * unitGap; }
    }

    /// <summary>
    /// levelData rows plus one reward layer; the player layer at count 0 comes on top, so a level
    /// has rows + 2 layers.
    /// </summary>
    public int totalUnits;
    private int curUnitCount;

    //关卡数据
    private struct LevelData
    {
        public sbyte angleType;
        public float rotateSpeed;
    }
    private LevelData[] levelData;
    
    /// <summary>
    /// One random yaw per layer, indexed by curUnitCount - 1; only ClearCreateUnitAngles empties
    /// it, so a reloaded level reuses earlier angles unless it is cleared first.
    /// </summary>
    private List<int> createUnitAngles = new List<int>();


    //皮肤
    public Dictionary<string, Sprite> skinDict = new Dictionary<string, Sprite>();

    //Object
    public Player player;

    public bool stop;
    public bool over;
    public Yomob yomob;

    //背景音乐
    public AudioSource _audio;
    public int Music
    {
        get { return PlayerPrefs.GetInt("music"); }
        set { PlayerPrefs.SetInt("music", value); }
    }
    private Dictionary<string, AudioClip> clipDict = new Dictionary<string, AudioClip>();
    private void Awake()
    {
        Application.targetFrameRate = 60;

        instance = this;

        colorManager = GetComponent<ColorManager>();

        cylinderM = Camera.main.transform.Find("cylinder").GetComponent<MeshRenderer>().material;

        units[0] = Resources.Load("Prefab/unit_0", typeof(GameObject)) as GameObject;
        units[1] = Resources.Load("Prefab/unit_1", typeof(GameObject)) as GameObject;

        modelMaterials[0] = Resources.Load("ModelMaterial/material_0", typeof(Material)) as Material;
        modelMaterials[1] = Resources.Load("ModelMaterial/material_1", typeof(Material)) as Material;

        bgSprite = Camera.main.transform.Find("bg").GetComponent<SpriteRenderer>();

        foreach (var item in Resources.LoadAll("Texture/Skin", typeof(Sprite)))
        {
            skinDict.Add((item as Sprite).name, item as Sprite);
        }

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

        _audio = Camera.main.GetComponent<AudioSource>();
        foreach (var item in Resources.LoadAll("Music", typeof(AudioClip)))
        {
            clipDict.Add((item as AudioClip).name, item as AudioClip);
        }
        yomob = GameObject.FindGameObjectWithTag("SDK").GetComponent<Yomob>();

        // Runs in Awake so first-run keys exist before any Start, including Condition's day check.
        Init();
    }

    private void Start()
    {
        LoadLevel();
    }

    private void Init()
    {
        if (PlayerPrefs.HasKey("level"))
        {
            return;
        }
        PlayerPrefs.SetInt("music", 1);
        PlayerPrefs.SetInt("level", 1);
        PlayerPrefs.SetInt("score", 0);
        PlayerPrefs.SetInt("bestScore", 0);
        PlayerPrefs.SetInt("skin_0", 1);
        PlayerPrefs.SetString("skin", "0");
        PlayerPrefs.SetString("loginDate", DateTime.Now.ToShortDateString());
        PlayerPrefs.SetInt("day", 1);
        PlayerPrefs.SetInt("bestKeepPass", 0);
    }

    public void LoadLevel()
    {
        SetColor();
        stop = false;
        over = false;
        // Resetting the count restarts layer positions at y = 0.
        curUnitCount = 0;

        LoadLevelData();

        totalUnits = levelData.Length + 1;//为了方便让最后一次关卡的奖励方块也不会旋转，这样奖励方块始终在球的上面
        //第一层为可消除的玩家初始方块,且不会旋转
        CreateUnit(true);
        // Player layer plus ten; with fewer than nine levelData rows, the later calls return early
        // once the count passes totalUnits.
        for (sbyte i = 0; i < 10; i++)
        {
            CreateUnit();
        }
    }

    public void ClearCreateUnitAngles()
    {
        createUnitAngles.Clear();
    }

    private void SetColor()
    {
        //设置构建颜色
        modelMaterials[0].color = colorManager.unit_0_Colors[Level % colorManager.unit_0_Colors.Length];
        modelMaterials[1].color = colorManager.unit_1_Colors[Level % colorManager.unit_1_Colors.Length];
        //设置相机颜色
        cylinderM.DOColor(modelMaterials[0].color, 1.5f);
        //设置背景
        bgSprite.sprite = colorManager.bgSprite[Level % colorManager.unit_0_Colors.Length];
    }

    /// <summary>
    /// 创建方块层单元。
    /// </summary>
    public void CreateUnit(bool init = false)
    {
        if (curUnitCount > totalUnits)
        {
            return;
        }
        GameObject go = null;

        if (init)
        {
            go = Instantiate(units[0], transform);
            go.GetComponent<Unit>().SetInfo(2, new sbyte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
        }
        else
        {
            //如果不存在就创建随机角度数据
            if (curUnitCount < totalUnits)
            {
                // Adds at most one angle per call, keeping list index curUnitCount - 1 in step
                // with the rotation below.
                if (createUnitAngles.Count < curUnitCount)
                {
                    createUnitAngles.Add(UnityEngine.Random.Range(0, 360));
                }
            }
            //先判断关卡数据，判断该单元是什么类型
            if (curUnitCount == totalUnits)//最后一个单元为不旋转的奖励方块
            {
                go = Instantiate(units[0], transform);
                go.GetComponent<Unit>().SetInfo(0, new sbyte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 });
            }
            else
            {
                // Rows run one behind the count because count 0 is the player layer: count 1 reads
                // levelData[0]. angleType 0 and 2 use the unit_0 prefab, 1 and any other value the
                // unit_1 prefab.
                if (levelData[curUnitCount - 1].angleType == 0)//旋转方块
                {
                    go = Instantiate(units[0], transform);
                    go.GetComponent<Unit>().SetInfo(levelData[curUnitCount - 1].rotateSpeed, new sbyte[] { 0, 6 });
                }
                else if (levelData[curUnitCount - 1].angleType == 1)//旋转双方块
                {
                    go = Instantiate(units[1], transform);
                    go.GetComponent<Unit>().SetInfo(levelData[curUnitCount - 1].rotateSpeed, new sbyte[] { 0, 1, 6, 7 });
                }
                else if (levelData[curUnitCount - 1].angleType == 2)//旋转反射
                {
                    go = Instantiate(units[0], transform);
                    go.GetComponent<Unit>().SetInfo(levelData[curUnitCount - 1].rotateSpeed, new sbyte[] { 0, 1, 6, 7 });
                }
                else//旋转三方块
                {
                    go = Instantiate(units[1], transform);
                    go.GetComponent<Unit>().SetInfo(levelData[curUnitCount - 1].rotateSpeed, new sbyte[] { 0, 1, 2, 6, 7, 8 });
                }

                //判断好关卡数据给该角度
                go.transform.eulerAngles = new Vector3(0, createUnitAngles[curUnitCount - 1]);
            }
        }
        go.transform.localPosition = new Vector3(0, Ypos);
        curUnitCount++;
    }

    private void LoadLevelData()
    {
        // Levels below 100 load their own file; from 100 on, files 90–99 repeat, e.g. level 123
        // gives 23, then 3, then file 93.
        int index = (Level < 100 ? Level : Level % 100 % 10 + 90);
        // Split on '\n' only; the first and last lines are skipped, so a header, five rows and a
        // trailing newline give five entries.
        string[] data = Resources.Load("LevelData/level_" + index, typeof(TextAsset)).ToString().Split('\n');
        levelData = null;
        levelData = new LevelData[data.Length - 2];
        for (sbyte i = 1; i < data.Length - 1; i++)
        {
            // Each row is "angleType,rotateSpeed"; sbyte.Parse throws on a malformed value or one
            // outside -128..127.
            string[] lineData = data[i].Split(',');
            LevelData l = new LevelData();
            l.angleType = sbyte.Parse(lineData[0]);
            // Read with the invariant culture, so a comma-decimal locale reads "1.5" the same.
            l.rotateSpeed = float.Parse(lineData[1], System.Globalization.CultureInfo.InvariantCulture);
            levelData[i - 1] = l;
        }
    }

    /// <summary>
    /// 播放音乐
    /// </summary>
    /// <param name="clipName">clipDict的key</param>
    public void PlayAudio(string clipName)
    {
        // 0 mutes all clips; Init sets 1 on first run. Keys are clip asset names, so an unknown
        // name throws KeyNotFoundException.
        if (Music == 0)
        {
            return;
        }
        _audio.PlayOneShot(clipDict[clipName]);
    }
}

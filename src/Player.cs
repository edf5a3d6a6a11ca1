/*
 * Moves a ball straight down every physics step and decides what happens when it lands. A click or
 * tap outside the UI starts a smash by setting Manager.instance.stop. During a smash, blocks
 * matching modelMaterials[0] are broken and counted, and reaching totalUnits + 1 passes the level.
 * Any other color is fatal unless a shield or a streak turns it into a rebound. Rebound ends the
 * smash and sends the ball up. Death shatters the ball into Player-tagged pieces, which Relive and
 * Init remove.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Player : MonoBehaviour {

    private CameraFollow cameraFollow;
    /// <summary>
    /// Set on a level pass and read by Init to skip clearing shatter pieces; while true, Update
    /// ignores input but still runs Crash.
    /// </summary>
    private bool nextLevel = false;

    private const float speedMax = 4f;
    private const float accel = 0.18f;
    /// <summary>
    /// Positive means falling. FixedUpdate adds accel each step, and a rebound sets -speedMax, so
    /// getting back to +speedMax takes 8 / 0.18 ≈ 44.4, i.e. 45 steps.
    /// </summary>
    public float speed = 0f;

    /// <summary>
    /// keepPass counts blocks broken since the last rebound and feeds the score; curPass counts all
    /// blocks broken this level and is compared with totalUnits + 1.
    /// </summary>
    private int keepPass = 0, curPass = 0;
    private Vector3 originalPos ;
    private Vector3 standardScale = new Vector3(0.4f, 0.4f, 0.4f);
    private Vector3 compressScale = new Vector3(0.45f, 0.35f, 0.4f);
    private Vector3 stretchScale = new Vector3(0.38f, 0.42f, 0.4f);
    private MeshRenderer meshRenderer;
    private Object spurtingObj;
    private Queue<Spurting> spurtingQ = new Queue<Spurting>();
    private ParticleSystem particle;
    private struct Spurting {
        public Transform tsf;
        public SpriteRenderer sr;
    }
    private Material effectMaterial;
    private ParticleSystem passLevelParticle;
    private Vector3 offsetPassLevelParticle;
    public UI ui;

    private ShatterTool shatterTool;
    /// <summary>
    /// Sprites loaded for the current non-default skin; Slipt hands them out by index to the
    /// shatter pieces.
    /// </summary>
    private List<Sprite> chlips = new List<Sprite>();
    public List<GameObject> players = new List<GameObject>();
    /// <summary>
    /// Persists the choice under the PlayerPrefs key "skin"; the setter skips identical values and
    /// otherwise reapplies the visuals at once.
    /// </summary>
    public string SkinID {
        get { return PlayerPrefs.GetString("skin"); }
        set {
            if (SkinID == value) return;
            PlayerPrefs.SetString("skin", value);
            SetSkin();
        }
    }
    private SpriteRenderer chip;
    private SpriteRenderer skin;
    public bool getShield;
    private bool shield = false;
    private ParticleSystem shieldParticle;
    public bool useRelive = false;
    public Condition condition;

    void Awake() {
        meshRenderer = GetComponent<MeshRenderer>();
        spurtingObj = Resources.Load("Prefab/spurting", typeof(GameObject));
        cameraFollow = Camera.main.GetComponent<CameraFollow>();
        particle = transform.Find("effect").GetComponent<ParticleSystem>();
        effectMaterial = Resources.Load("PlayerMaterial/effect", typeof(Material)) as Material;
        passLevelParticle = GameObject.FindGameObjectWithTag("Finish").GetComponent<ParticleSystem>();
        offsetPassLevelParticle = passLevelParticle.transform.position - transform.position;
        ui = FindObjectOfType<Canvas>().GetComponent<UI>();
        skin = transform.Find("skin").GetComponent<SpriteRenderer>();
        chip = transform.Find("chip").GetComponent<SpriteRenderer>();
        condition = GetComponent<Condition>();

        shieldParticle = transform.Find("shield").GetComponent<ParticleSystem>();
    }

    void Start() {
        originalPos = transform.position;
        Init();
        shatterTool = gameObject.AddComponent<ShatterTool>();
        gameObject.AddComponent<WorldUvMapper>();
    }

    private void Init() {
        // After a death the shatter pieces must be removed; after a level pass the ball is intact,
        // so this step is skipped.
        if (!nextLevel) ResetShatter();
        SetSkin();
        speed = 0f;
        keepPass = 0;
        curPass = 0;
        transform.position = originalPos;
        nextLevel = false;
        condition.Achievement();
    }

    private void SetSkin() {
        // Skin "0" uses the plain mesh tinted by level. The palette index is Level modulo its
        // length, so Level 7 with 5 colors gives index 2. Pooled splashes are recolored to match.
        if (SkinID.Equals("0")) {
            meshRenderer.enabled = true;
            skin.gameObject.SetActive(false);
            chip.gameObject.SetActive(false);
            meshRenderer.material.color =
                Manager.instance.colorManager.
                    playerColors[Manager.instance.Level % Manager.instance.colorManager.playerColors.Length];
            effectMaterial.color = meshRenderer.material.color;
            foreach (var l in spurtingQ) {
                l.sr.color = meshRenderer.material.color;
            }
        } else {
            chlips.Clear();
            foreach (var item in Resources.LoadAll("Texture/Split/" + PlayerPrefs.GetString("skin"), typeof(Sprite)))
            {
                chlips.Add(item as Sprite);
            }
            skin.sprite = Resources.Load("Texture/Skin/" + SkinID, typeof(Sprite)) as Sprite;
            effectMaterial.color = Manager.instance.colorManager.skinDict[SkinID];
            meshRenderer.enabled = false;
            skin.gameObject.SetActive(true);
            chip.gameObject.SetActive(true);
        }
    }

    void Update() {
        if (Manager.instance.over) return;
        Crash();
        if (nextLevel) return; 
        // Presses over UI elements are ignored; on mobile the first touch's finger id is checked.
        if (Input.GetMouseButtonDown(0)) {
            if (Application.isMobilePlatform) {
                if (Input.touchCount > 0) {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) {
                        return;
                    }
                }
            } else {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
                    return;
                }
            }
            ui.StartGame();
            Manager.instance.stop = true;
            speed = speedMax;
        }
    }

    void FixedUpdate() {
        if (Manager.instance.over) return;
        speed += accel;
        if (speed > speedMax) {
            // With stop set the cap becomes 8. A click sets speed to 4, the next step gives 4.18
            // and jumps to 8, and 8.18 is clamped back to 8 every step until stop clears.
            speed = Manager.instance.stop ? 8f : speedMax;
        } else if (speed < -speedMax) {
            speed = -speedMax;
        }
        transform.Translate(Vector3.down * Time.fixedDeltaTime * speed, Space.World);
        ui.PlayerImageMove();
    }

    private void Crash() {
        // Collisions are only handled while falling; during the upward part of a rebound nothing
        // is checked.
        if (speed <= 0) return;
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position, Vector3.down, out hitInfo, 0.3f)) {
            if (Manager.instance.stop) {
                if (hitInfo.transform.GetComponent<MeshRenderer>().material.color.Equals(Manager.instance.modelMaterials[0].color)) {
                    Manager.instance.CreateUnit(false);
                    curPass++;
                    keepPass++;

                    // Update calls Crash before its nextLevel check, so the ball keeps falling
                    // after a pass. Later matching hits overshoot this count and reach the else
                    // branch, where nextLevel makes them bounce.
                    if (curPass == Manager.instance.totalUnits + 1) {
                        speed = 0;
                        nextLevel = true;
                        StartCoroutine(ui.PassLevel());
                        Manager.instance.Level++;
                        transform.DOKill();
                        transform.localScale = standardScale;
                        // keepPass already includes this final hit, so one is taken off before
                        // scoring.
                        ui.UpdateScore(keepPass - 1);
                        passLevelParticle.transform.position = offsetPassLevelParticle + transform.position;
                        passLevelParticle.Play();
                        Manager.instance.PlayAudio("passLevel");
                    } else {
                        ui.UpdateSlider(curPass);
                        if (!nextLevel) {
                            Manager.instance.PlayAudio("block");
                            // The hit renderer sits two levels below its Unit, and keepPass is
                            // passed along as the current streak.
                            hitInfo.transform.parent.parent.GetComponent<Unit>().Splinterring(keepPass);
                            cameraFollow.SetDestination();
                        }
                        else Rebound();
                        PlayerPrefs.SetInt("destroy", PlayerPrefs.GetInt("destroy") + 1);
                                }
                } else {
                    // A wrong color with no streak is fatal; with a streak of at least one block
                    // the ball only bounces.
                    if (keepPass == 0) {
                        Death();
                    } else {
                        Rebound();
                        ShowSpurting(hitInfo.transform);
                    }     
                }
            } else {
                Rebound();
                ShowSpurting(hitInfo.transform);
            }
        }
    }

    private void Rebound() {
        if (SkinID.Equals("0")) {
            Manager.instance.PlayAudio("ballRebound");
        } else {
            Manager.instance.PlayAudio("rebound");
        }
        // Sends the ball upward at full speed and ends the smash, so the next contact bounces
        // unless the player presses again.
        speed = -speedMax;
        Manager.instance.stop = false;
        // The streak is scored and then reset. The tween is rewound before the squash, so repeated
        // bounces start from the same scale.
        ui.UpdateScore(keepPass);
        keepPass = 0;
        transform.DORewind();
        transform.localScale = compressScale;
        transform.DOScale(stretchScale, 0.5f);

        particle.Play();
    }

    private void Death() {
        // A shield absorbs one fatal hit as a rebound and is then used up.
        if (shield) {
            Rebound();
            shieldParticle.gameObject.SetActive(false);
            shield = false;
            return;
        }
        Manager.instance.PlayAudio("shatter");
        speed = 0f;
        transform.DOKill();
        transform.localScale = standardScale;
        Manager.instance.over = true;
        ui.StartCoroutine(ui.Death());
        Slipt();
    }

    private void Slipt() {
        enabled = false;
        condition.enabled = false;
        shatterTool.Shatter(transform.position + new Vector3(Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f), Random.Range(-0.05f, 0.05f)));
        Destroy(shatterTool);
        var count = 0;
        // Each Player-tagged object is pushed up by 50 to 79, backward along -Z by 50 to 79, and
        // sideways by 10 to 29. The sideways push alternates left and right by even or odd index,
        // and integer Random.Range excludes its maximum.
        foreach (var p in GameObject.FindGameObjectsWithTag("Player")) {
            if (!PlayerPrefs.GetString("skin").Equals("0")) {
                p.transform.Find("chip").GetComponent<SpriteRenderer>().sprite = chlips[count];
            }
            p.transform.Find("skin").gameObject.SetActive(false);
            players.Add(p);
            Rigidbody rb = p.GetComponent<Rigidbody>();
            rb.useGravity = true;
            rb.AddForceAtPosition(Vector3.up * Random.Range(50, 80), rb.position);
            int i = count % 2 == 0 ? 1 : -1;
            rb.AddForceAtPosition(Vector3.left * i * Random.Range(10, 30), rb.position);
            rb.AddForceAtPosition(Vector3.forward * (-Random.Range(50, 80)), rb.position);
            ++count;
        }
    }

    public void Relive() {
        // Destroys the pieces and re-enables the components, then Rebound launches the ball upward
        // before over is cleared.
        ResetShatter();
        Rebound();
        Manager.instance.over = false;
        PlayerPrefs.SetInt("relive", PlayerPrefs.GetInt("relive") + 1);
        useRelive = true;
    }

    private void ResetShatter() {
        for (sbyte i = 0; i < players.Count; i++) {
            Destroy(players[i]);
        }
        players.Clear();
        gameObject.SetActive(true);
        enabled = true;
        condition.enabled = true;
        shatterTool = gameObject.AddComponent<ShatterTool>();
    }

    private void ShowSpurting(Transform parent) {
        if (spurtingQ.Count == 0) {
            var tsf = (Instantiate(spurtingObj) as GameObject).transform;
            Spurting sp = new Spurting() {
                tsf = tsf,
                sr = tsf.GetComponent<SpriteRenderer>()
            };
            spurtingQ.Enqueue(sp);
        }
        var spurting = spurtingQ.Dequeue();
        if (SkinID.Equals("0")) {
            spurting.sr.color = meshRenderer.material.color;
        } else {
            spurting.sr.color = Manager.instance.colorManager.skinDict[SkinID];
        }
        spurting.tsf.position = new Vector3(transform.position.x, parent.transform.position.y + 0.01f, transform.position.z);
        spurting.tsf.eulerAngles = new Vector3(90f, Random.Range(0, 360), 0f);
        spurting.tsf.SetParent(parent);
        spurting.sr.DOFade(1, 0f).onComplete = () => {
            spurting.sr.DOFade(0, 1.8f).SetEase(Ease.InExpo).onComplete = () => {
                spurting.tsf.SetParent(null);
                spurting.tsf.localScale = new Vector3(0.6f, 0.6f, 1f);
                spurtingQ.Enqueue(spurting);
            };
        };
    }

    public void LoadLevel() {
        for (int i = 0; i < Manager.instance.transform.childCount; i++) {
            Destroy(Manager.instance.transform.GetChild(i).gameObject);
        }
        Manager.instance.LoadLevel();
        Init();
        SetSkin();
        cameraFollow.MoveToOriginal();
    }

    public void GetShield() {
        shieldParticle.gameObject.SetActive(true);
        shieldParticle.Play();
        // Counts shield pickups in PlayerPrefs. getShield stays set until Restart, unlike shield,
        // which Death clears on use.
        PlayerPrefs.SetInt("shield", PlayerPrefs.GetInt("shield") + 1);
        shield = true;
        getShield = true; 
    }

    public void Restart() {
        useRelive = false;
        getShield = false;
    }
}

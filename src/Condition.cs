/*
 * Tracks skin-unlock achievements against counters kept in PlayerPrefs and keeps a description
 * text per skin id for the skin panel. Start seeds desDict with one entry for every key in
 * Manager.instance.skinDict and raises the "day" counter at most once per calendar date.
 * Achievement runs every check and AdsAchievement only the three video-count checks; each check
 * either writes a "value/target" progress string or, once the target is met and the skin is not
 * yet flagged, sets skin_<id> to 1, copies the text stored under "0", refreshes that skin's
 * Inventory slot and shows the new-skin indicator.
 */
using System.Collections.Generic;
using UnityEngine;

public class Condition : MonoBehaviour
{
    /// <summary>
    /// Keyed by skin sprite name; the checks overwrite the entries "01" to "14" and copy the entry
    /// "0" as the unlocked text.
    /// </summary>
    public Dictionary<string, string> desDict = new Dictionary<string, string>();

    /// <summary>
    /// Reads Manager.instance, which Manager sets in Awake; Unity runs the scene's Awake calls
    /// before any Start, so it is ready here.
    /// </summary>
    private void Start()
    {
        // Every skin starts with the owned message; checks for unmet targets replace it with
        // progress text.
        foreach (var item in Manager.instance.skinDict.Keys)
        {
            desDict.Add(item, "已拥有该皮肤");
        }
        // Compares date strings, so the count rises once per distinct date, not per 24 hours:
        // launches at 23:59 and 00:01 count as two days. On a first install Manager.Init has
        // already stored today and day 1 in Awake, so no increment happens then.
        if (!System.DateTime.Now.ToShortDateString().Equals(PlayerPrefs.GetString("loginDate"))) //如果今天没有登陆过
        {
            // Nothing resets this counter, so it counts login days in total, not consecutive days.
            PlayerPrefs.SetInt("day", PlayerPrefs.GetInt("day") + 1);
            PlayerPrefs.SetString("loginDate", System.DateTime.Now.ToShortDateString());
        }
    }

    /// <summary>
    /// Checks are independent; any that newly unlocks a skin turns on newSkin, and nothing here
    /// turns it off.
    /// </summary>
    public void Achievement()
    {
        Skin_01();
        Skin_03();
        Skin_04();
        Skin_06();
        Skin_07();
        Skin_08();
        Skin_09();
        Skin_10();
        Skin_11();
        Skin_12();
        Skin_14();

        //Ads
        AdsAchievement();
    }
    /// <summary>
    /// 广告相关成就
    /// </summary>
    public void AdsAchievement()
    {
        Skin_02();
        Skin_05();
        Skin_13();
    }

    /// <summary>
    /// 第二天登录
    /// </summary>
    private void Skin_01()
    {
        // Pattern shared by every check: with day = 1 the text reads "…1/2"; at 2 or more with
        // skin_01 not yet 1, the flag is stored once, and later calls match neither branch,
        // leaving the text as it is.
        int value = PlayerPrefs.GetInt("day");
        string id = "01";
        if (value < 2)
        {
            desDict[id] = "第二天登陆    " + value + "/2";
        }
        else if (value >= 2 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            // Stored before the slot refresh because Inventory.SetState reads skin_<id> from
            // PlayerPrefs to choose full opacity.
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_02()
    {
        // Skin_02, Skin_05 and Skin_13 share "ads" with targets 2, 5 and 15, so a value of 5
        // unlocks the first two in one pass.
        int value = PlayerPrefs.GetInt("ads");
        string id = "02";
        if (value < 2)
        {
            desDict[id] = "观看2次视频    " + value + "/2";
        }
        else if (value >= 2 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_03()
    {
        // "destroy" is shared by Skin_03, Skin_08 and Skin_12 with targets 50, 400 and 4000.
        int value = PlayerPrefs.GetInt("destroy");
        string id = "03";
        if (value < 50)
        {
            desDict[id] = "破坏50层    " + value + "/50";
        }
        else if (value >= 50 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_04()
    {
        // Only read here; this class never writes "bestScore".
        int value = PlayerPrefs.GetInt("bestScore");
        string id = "04";
        if (value < 2000)
        {
            desDict[id] = "最高得分达到2000    " + value + "/2000";
        }
        else if (value >= 2000 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_05()
    {
        int value = PlayerPrefs.GetInt("ads");
        string id = "05";
        if (value < 5)
        {
            desDict[id] = "观看5次视频    " + value + "/5";
        }
        else if (value >= 5 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_06()
    {
        // "day" is shared by Skin_01, Skin_06 and Skin_14 with targets 2, 5 and 7.
        int value = PlayerPrefs.GetInt("day");
        string id = "06";
        if (value < 5)
        {
            desDict[id] = "第五天登陆    " + value + "/5";
        }
        else if (value >= 5 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_07()
    {
        int value = PlayerPrefs.GetInt("bestKeepPass");
        string id = "07";
        if (value < 8)
        {
            desDict[id] = "达到连击x8    " + value + "/8";
        }
        else if (value >= 8 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_08()
    {
        int value = PlayerPrefs.GetInt("destroy");
        string id = "08";
        if (value < 400)
        {
            desDict[id] = "破坏400层    " + value + "/400";
        }
        else if (value >= 400 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_09()
    {
        int value = PlayerPrefs.GetInt("relive");
        string id = "09";
        if (value < 10)
        {
            desDict[id] = "复活10次    " + value + "/10";
        }
        else if (value >= 10 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_10()
    {
        int value = PlayerPrefs.GetInt("shield");
        string id = "10";
        if (value < 15)
        {
            desDict[id] = "获取15次护盾    " + value + "/15";
        }
        else if (value >= 15 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_11()
    {
        // Same key that Manager.Level reads and writes, so reaching level 50 unlocks this skin on
        // the next check.
        int value = PlayerPrefs.GetInt("level");
        string id = "11";
        if (value < 50)
        {
            desDict[id] = "达到第50关    " + value + "/50";
        }
        else if (value >= 50 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_12()
    {
        int value = PlayerPrefs.GetInt("destroy");
        string id = "12";
        if (value < 4000)
        {
            desDict[id] = "破坏4000层    " + value + "/4000";
        }
        else if (value >= 4000 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            // Literal "12" equals id, so this is the same entry the other branch writes.
            desDict["12"] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_13()
    {
        int value = PlayerPrefs.GetInt("ads");
        string id = "13";
        if (value < 15)
        {
            desDict[id] = "观看15次视频    " + value + "/15";
        }
        else if (value >= 15 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
    private void Skin_14()
    {
        int value = PlayerPrefs.GetInt("day");
        string id = "14";
        if (value < 7)
        {
            desDict[id] = "第七天登陆    " + value + "/7";
        }
        else if (value >= 7 && PlayerPrefs.GetInt("skin_" + id) != 1)
        {
            PlayerPrefs.SetInt("skin_" + id, 1);
            desDict[id] = desDict["0"];
            Manager.instance.player.ui.skinPanel.inventoryDict[id].SetState();
            Manager.instance.player.ui.newSkin.SetActive(true);
        }
    }
}

/*
 * Drives one slot of the skin panel: SetInfo wires the slot's image, button and id, and SetState
 * shows the item at half opacity until PlayerPrefs skin_<id> is nonzero. A click selects the slot
 * in its SkinPanel, deselecting the previous one, and equips the skin only when it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    private Image bg;//背景
    private Image item;//物品
    private Button btn;//选择按钮
    private SkinPanel skinPanel;
    private string id;

    /// <summary>
    /// Must run before any click or SetState, since it fetches the components they use; each call
    /// adds another click listener.
    /// </summary>
    public void SetInfo(string id, Sprite item, SkinPanel panel)
    {
        bg = GetComponent<Image>();
        this.item = transform.Find("item").GetComponent<Image>();
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnBtnClick);
        skinPanel = panel;
        this.item.sprite = item;
        this.id = id;
        //设置是否解锁成功
        SetState();
    }

    public void OnBtnClick()
    {
        Manager.instance.PlayAudio("click");
        // The background doubles as the selection mark, so clicking the slot that is already
        // selected only plays the sound.
        if (bg.enabled)
        {
            return;
        }
        //取消其他选中
        if (skinPanel.selectedInventory != null)
        {
            skinPanel.selectedInventory.CancleSelected();
        }
        skinPanel.selectedInventory = this;
        //设置当前背景为可见
        bg.enabled = true;
        //设置展示的皮肤
        skinPanel.showImage.sprite = item.sprite;
        //未解锁时背景半透明，解锁后使用该皮肤
        if (PlayerPrefs.GetInt("skin_" + id) == 0)
        {
            bg.color = new Color(1, 1, 1, 0.5f);
        }
        else
        {
            if (bg.color.a != 1)
            {
                bg.color = new Color(1, 1, 1, 1);
            }
            Manager.instance.player.SkinID = id;
        }
        //设置成就提示             
        skinPanel.conditionText.text = Manager.instance.player.condition.desDict[id];
        skinPanel.SetTween(id);
    }

    public void CancleSelected()
    {
        bg.enabled = false;
    }

    public void SetState()
    {
        if (PlayerPrefs.GetInt("skin_" + id) == 0)//没有解锁
        {
            item.color = new Color(1, 1, 1, 0.5f); //设置透明度
        }
        else
        {
            item.color = new Color(1, 1, 1, 1);
        }
    }
}

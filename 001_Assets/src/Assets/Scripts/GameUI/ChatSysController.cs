/*
 * Shows chat and system messages as a scrolling list. The panel root, the list grid and the
 * message prefab are each looked up once and then cached. addMessage clones the prefab into the
 * grid, sets its text and color, then has the grid lay itself out again and moves the scroll bar.
 * Init sets the static i, so it must run before other code reaches it.
 */
using UnityEngine;

/// <summary>
/// 聊天和系统消息控制器
/// </summary>
public class ChatSysController : Controller {
    public static ChatSysController i = null;

    protected override Transform _ROOT {
        get {
            if (null == root) {
                root = _UICamera.transform.Find("Anchor/Panel/UI_CHATSYS");
            }
            return root;
        }
    }

    private Transform _gridTran;

    private Transform GridTran {
        get {
            if (null == _gridTran) {
                _gridTran = _ROOT.Find("_OFFSET/ListView/Grid");
            }
            return _gridTran;
        }
    }

    private Transform itemPrefab;

    private Transform _ItemPrefab {
        get {
            if (null == itemPrefab) {
                // Loaded from Resources on first use; later calls reuse the cached transform.
                itemPrefab = (Resources.Load("Prefabs/GameUI/item_message", typeof(GameObject)) as GameObject).transform;
            }
            return itemPrefab;
        }
    }

    public override void Init() {
        i = this;
    }

    public override void Show() {
        _ROOT.gameObject.SetActive(true);
    }

    public override void Hide() {
        _ROOT.gameObject.SetActive(false);
    }

    public void addMessage(string msg, CHATMSG_TYPE msgType) {
        Transform item = Instantiate(_ItemPrefab) as Transform;
        // The item is parented before it is named, so childCount below already counts it.
        item.parent = GridTran;
        item.localScale = Vector3.one;
        item.localPosition = Vector3.zero;
        item.localRotation = Quaternion.identity;
        // For example, at frame 300 with three older messages in the grid, the name is 300item4.
        item.name = Time.frameCount + "item" + GridTran.childCount.ToString();

        item.Find("Label_MSG").GetComponent<UILabel>().text = msg;
        // Types not listed below keep the color the prefab gives the label.
        if (msgType == CHATMSG_TYPE.MSG_WHITE) {
            item.Find("Label_MSG").GetComponent<UILabel>().color = Color.white;
        } else if (msgType == CHATMSG_TYPE.NSG_YELLOW) {
            item.Find("Label_MSG").GetComponent<UILabel>().color = Color.yellow;
        } else if (msgType == CHATMSG_TYPE.MSG_RED) {
            item.Find("Label_MSG").GetComponent<UILabel>().color = Color.red;
        } else if (msgType == CHATMSG_TYPE.MSG_BLUE) {
            item.Find("Label_MSG").GetComponent<UILabel>().color = Color.blue;
        } else if (msgType == CHATMSG_TYPE.MSG_GREEN) {
            item.Find("Label_MSG").GetComponent<UILabel>().color = Color.green;
        }

        // repositionNow makes the grid lay out its children again, including the new item; the
        // scroll value of 1 then moves the view to the end of the bar's range.
        GridTran.GetComponent<UIGrid>().repositionNow = true;
        GridTran.parent.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 1;
    }
}

/*
 * Button-driven lockable item with the same flow as a click handle: it records the click, opens
 * the mini store when rights are missing, and otherwise raises OnClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ColliderHandle : ClickHandle
{
    private Button button;

    private void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Required because this Start hides ClickHandle.Start, which subscribes the handle to
        // purchase success.
        base.Start();

        button = transform.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(OnShovelCollide);
        }
    }

    private void OnShovelCollide()
    {
        curClickedType = this.type;
        curClickedItemIdx = this.itemIdx;

        if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
        {
            if (popCanvas != null)
            {
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
            return;
        }

        if (OnClick != null)
        {
            OnClick(this.gameObject);
        }
    }
}

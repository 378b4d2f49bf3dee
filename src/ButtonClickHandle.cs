/*
 * Makes a UI Button act as a lockable item. A click on an item the player has no rights to opens
 * the mini store on popCanvas, while a click on an owned item raises OnClick.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ButtonClickHandle : ClickHandle
{
    private Button button;

    private void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        // This Start hides ClickHandle.Start, so the base call is needed here; it subscribes the
        // handle to purchase success so the handle can unlock itself.
        base.Start();

        // add click event if exit
        button = transform.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(Click);
        }
	}

    public void Click()
    {
        // The item is stored in the shared statics before the rights check, so a later reward
        // callback can tell which handle was clicked last.
        curClickedType = this.type;
        curClickedItemIdx = this.itemIdx;
        
        if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
        {
            if (popCanvas != null)
            {
            	Debug.Log("message:111");
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
            return;
        }

        // invoke click event if exit
        if (OnClick != null)
        {
            OnClick(this.gameObject);
        }
    }
}

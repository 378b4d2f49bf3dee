/*
 * Connects a PressSwitch on the same object to the inherited click handling, and routes every
 * press through the purchase check. Start attaches the press, release and click listeners. Click
 * and TouchDown record the current item and then test IapManagerBase.CheckRights. A locked item
 * opens the mini store and is not forwarded; an unlocked one is passed on to the callbacks.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressSwitchClickHandle : ClickHandle
{

    private PressSwitch pressSwitch;
    public UnityAction<GameObject> onTouchDown;
    public UnityAction<GameObject> onTouchUp;
    
    void Awake()
    {
    }

    // Use this for initialization
    new void Start()
    {
        // Hides the base Start with new, so base.Start is called explicitly to keep the base
        // setup.
        base.Start();
        pressSwitch = transform.GetComponent<PressSwitch>();
        if (pressSwitch != null)
        {
            pressSwitch.onPress.AddListener(TouchDown);
            pressSwitch.onRelease.AddListener(TouchUp);
            pressSwitch.onClick.AddListener(Click);
        }
    }
    void Click()
    {
        // The clicked type and index are stored before the rights check, so the mini store opened
        // below can see which item was chosen.
        curClickedType = type;
        curClickedItemIdx = itemIdx;
        if (!IapManagerBase.instance.CheckRights(type,itemIdx))
        {
            if(popCanvas != null)
            {
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
            return;
        }
        if (OnClick != null)
            OnClick(this.gameObject);
    }

    void TouchUp()
    {
        // Release is always forwarded, even for a locked item whose press was not forwarded.
        if (onTouchUp != null)
            onTouchUp(this.gameObject);
    }

    void TouchDown()
    {
        curClickedType = type;
        curClickedItemIdx = itemIdx;
        if (!IapManagerBase.instance.CheckRights(type, itemIdx))
        {
            if (popCanvas != null)
            {
                UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
            }
            return;
        }
        if (onTouchDown != null)
            onTouchDown(this.gameObject);
    }
}

/*
 * Treats a Toggle turning on as a click on a store item. It records the item, forwards the click,
 * and then opens the mini store when IapManagerBase reports the item as locked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ScrollRectItemClickHandle : ClickHandle {

    Toggle toggle;
    
	// Use this for initialization
    void Awake()
    {
        toggle = transform.GetComponent<Toggle>();
        if (toggle != null)
        {
            toggle.onValueChanged.AddListener(OnToggleClick);

        }
    }

    void OnToggleClick(bool isOn)
    {
        if (isOn)
        {
            curClickedType = type;
            curClickedItemIdx = itemIdx;
            // Unlike the press-switch handler, the click is forwarded before the rights check, so
            // listeners run even for locked items.
            if (OnClick != null)
                OnClick(gameObject);
            if (!IapManagerBase.instance.CheckRights(type, itemIdx))
            {
                if (popCanvas != null)
                {
                    UIManager.ShowMiniStoreUI(popCanvas, this, isDecoration);
                }
            }
        }
    }
}

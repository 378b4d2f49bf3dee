/*
 * Turns SpriteTouch events into ClickHandle gated input. Touch-down and click both record the
 * touched item in static fields and ask the IAP manager whether it is owned. A locked item opens
 * the mini store on popCanvas, while an owned item is passed on to onTouchDown or OnClick.
 * Touch-up is always passed on, with no check. The string overload of ShowLock replaces the lock
 * icon child.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class SpriteTouchClickHandle : ClickHandle
{
    private SpriteTouch spriteTouch;

    public UnityAction<GameObject> onTouchDown;

    public UnityAction<GameObject> onTouchUp;

    private void Awake()
    {
    }

    protected override void ShowLock()
    {
    }

    public override void ShowLock(string lockPrfab)
    {
        // Destroy takes effect at the end of the frame, so a Find by the same name later in this
        // frame can still return the old icon.
        Transform oldLock = base.transform.Find(ClickHandle.lockName);
        if (oldLock != null)
        {
            UnityEngine.Object.Destroy(oldLock.gameObject);
        }
        // The static lockPrefab is only a temporary here. It is loaded on every call and reset to
        // null after instantiating.
        ClickHandle.lockPrefab = Resources.Load<GameObject>(lockPrfab);
        Transform lockIcon = UnityEngine.Object.Instantiate<GameObject>(ClickHandle.lockPrefab).transform;
        lockIcon.name = ClickHandle.lockName;
        lockIcon.SetParent(base.transform);
        lockIcon.localScale = Vector3.one;
        // The icon starts centred on this object at unit scale, and SetLockPostion can move it
        // afterwards.
        lockIcon.localPosition = Vector3.zero;
        ClickHandle.lockPrefab = null;
    }

    public override void SetLockPostion(Vector3 pos)
    {
        // If no icon has been created yet, the position change does nothing.
        Transform lockIcon = base.transform.Find(ClickHandle.lockName);
        if (lockIcon != null)
        {
            lockIcon.localPosition = pos;
        }
    }

    private void Start()
    {
        base.Start();
        this.spriteTouch = base.transform.GetComponent<SpriteTouch>();
        // Without a SpriteTouch on the same object, no events are wired and the handler stays
        // inert.
        if (this.spriteTouch != null)
        {
            this.spriteTouch.onDown.AddListener(new UnityAction(this.TouchDown));
            this.spriteTouch.onUp.AddListener(new UnityAction(this.TouchUp));
            this.spriteTouch.onClick.AddListener(new UnityAction(this.Click));
        }
    }

    private void Click()
    {
        // The type and index are recorded even when the rights check fails, so they always
        // describe the last item touched.
        ClickHandle.curClickedType = this.type;
        ClickHandle.curClickedItemIdx = this.itemIdx;
        if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
        {
            if (this.popCanvas != null)
            {
                // ShowMiniStoreUI refuses to open while StoreUI.showing is true, so a click after
                // a touch-down on a locked item adds no second popup once the first is shown.
                UIManager.ShowMiniStoreUI(this.popCanvas, this, this.isDecoration);
            }
            return;
        }
        if (this.OnClick != null)
        {
            this.OnClick(base.gameObject);
        }
    }

    private void TouchUp()
    {
        // Release is not gated by rights, so listeners get it even for locked items.
        if (this.onTouchUp != null)
        {
            this.onTouchUp(base.gameObject);
        }
    }

    private void TouchDown()
    {
        ClickHandle.curClickedType = this.type;
        ClickHandle.curClickedItemIdx = this.itemIdx;
        if (!IapManagerBase.instance.CheckRights(this.type, this.itemIdx))
        {
            if (this.popCanvas != null)
            {
                UIManager.ShowMiniStoreUI(this.popCanvas, this, this.isDecoration);
            }
            return;
        }
        if (this.onTouchDown != null)
        {
            this.onTouchDown(base.gameObject);
        }
    }
}

/*
 * Base class for UI items that can be locked behind a purchase or an ad. InitLock asks
 * IapManagerBase for rights and, when they are missing, attaches a child named "[LOCK]".
 * Subclasses record each click in shared statics. A reward or purchase callback then calls UnLock,
 * which removes that child, records rights and raises OnUnlock. Start must run for purchase events
 * to reach a handle, and OnDestroy unsubscribes it.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class ClickHandle : MonoBehaviour
{
    public ItemType type;
    protected int itemIdx = -100;

    protected bool isDecoration;
    public LockType lockType;

    protected static string lockName = "[LOCK]";

    public UnityAction<GameObject> OnUnlock;
    public UnityAction<GameObject> OnClick;

    public bool clicked = false;
    public Transform popCanvas;

    /// <summary>
    /// Shared by all handles: the type and index of the most recent click. RewardShowed compares
    /// against them so that only the matching handle unlocks.
    /// </summary>
    protected static ItemType curClickedType;
    protected static int curClickedItemIdx = -100;

    public static GameObject lockPrefab;

    protected ClickHandle()
    {

    }

    public void AddEventHandle()
    {

    }

    public void RemoveEventHandle()
    {

    }

    protected void Start()
    {
        Debug.Log("ClickHandle::Start");

        IapManagerBase.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;
    }

    protected void OnDestroy()
    {
        Debug.Log("ClickHandle::OnDestroy");
        IapManagerBase.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
    }

    /// <summary>
    /// Returns true when the item is locked and an overlay was added, and false when rights already
    /// exist.
    /// </summary>
    public bool InitLock(ItemType type, int itemIdx, bool isDeco = false, LockType lockType = LockType.eVideoLock)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.isDecoration = isDeco;
        this.lockType = lockType;

        // These six candy types always use the interstitial lock, overriding the lockType
        // argument.
        if (type == ItemType.ePretzelCandy || type == ItemType.ePretzelSprinkle || type == ItemType.eCandyRingRing
            || type == ItemType.eCandyRingShape || type == ItemType.eGummyCandiesShape || type == ItemType.eRockCandyStick) 
        {
            this.lockType = LockType.eInterstitial;
        }

        if (!IapManagerBase.instance.CheckRights(type, itemIdx))
        {
            ShowLock();
            return true;
        }

        return false;
    }

    /// <summary>
    /// The overlay is found later by its name, so lockName must stay fixed. The default prefab is
    /// loaded once and then cached in the static field.
    /// </summary>
    protected virtual void ShowLock()
    {
        if (lockPrefab == null)
        {
            lockPrefab = Resources.Load<GameObject>("Prefabs/Lock");
        }

        RectTransform lockRect = Object.Instantiate(lockPrefab).GetComponent<RectTransform>();
        lockRect.name = lockName;
        lockRect.SetParent(transform);
        lockRect.localScale = Vector3.one;
        lockRect.anchoredPosition = new Vector2(0, 10);
    }

    public virtual void ShowLock(string lockPrfab)
    {
        // Any existing overlay is removed first, so only one lock child remains.
        Transform oldLock = transform.Find(lockName);
        if (oldLock != null)
        {
            GameObject.Destroy(oldLock.gameObject);
        }

        ClickHandle.lockPrefab = Resources.Load<GameObject>(lockPrfab);

        RectTransform lockRect = GameObject.Instantiate(ClickHandle.lockPrefab).GetComponent<RectTransform>();
        lockRect.name = lockName;
        lockRect.SetParent(transform);
        lockRect.localScale = Vector3.one;

        // The field is cleared so that the next parameterless ShowLock reloads "Prefabs/Lock"
        // instead of reusing this custom prefab.
        ClickHandle.lockPrefab = null;
    }

    public virtual void SetLockPostion(Vector3 pos)
    {
        Transform lockObj = transform.Find(lockName);
        if (lockObj != null)
        {
            // The Vector3 converts implicitly to the Vector2 anchoredPosition, so z is dropped.
            lockObj.GetComponent<RectTransform>().anchoredPosition = pos;
        }
    }

    public void SetLockScale(Vector3 scale)
    {
        Transform lockObj = transform.Find(lockName);
        if (lockObj != null)
        {
            lockObj.localScale = scale;
        }
    }

    public virtual void PurchaseItemSuccess()
    {
        Debug.Log(this.name + "::PurchaseItemSuccess");

        UnLock();
    }

    // ads
    public virtual void RewardShowed(string adName, int amount, bool isSkipped)
    {
        Debug.Log(this.name + "::RewardShowed");
        if (type == curClickedType && itemIdx == curClickedItemIdx)
        {
            Debug.Log(this.name + "::UnLock");
            UnLock();

            // OnClick fires only if clicked was already set; clearing the flag makes the click
            // fire once per reward.
            if (OnClick != null && clicked)
            {
                OnClick(gameObject);
                clicked = false;
            }
        }
    }

    /// <summary>
    /// Unlocks on any purchase success event, without checking which item was bought.
    /// </summary>
    public void OnPurchaseItemSuccess()
    {
        UnLock();
    }

    public virtual void UnLock()
    {
        Debug.Log(this.name + "::UnLock2");

        Transform lockObj = transform.Find(lockName);
        if (lockObj != null)
        {
            Debug.Log(this.name + "::UnLock3");
            Destroy(lockObj.gameObject);
        }

        // Rights are stored under this handle's type, index and lockType, and InitLock may have
        // forced that lockType to eInterstitial.
        IapManagerBase.instance.SetRights(this.type, this.itemIdx, lockType);

        if (OnUnlock != null)
        {
            OnUnlock(this.gameObject);
        }
    }
}

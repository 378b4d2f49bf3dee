/*
 * The base for store popups. Init finds five buttons by child name and wires them, switches off
 * drag and scale, and subscribes to IAP purchase and restore events and the ad reward event. A
 * successful purchase, restore or restore query closes the store. A shown reward ad is passed to
 * the click handle before the store is destroyed. Subclasses define their own OnDestroy and must
 * call this one, or the event subscriptions outlive the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StoreUI : MonoBehaviour
{
    private Button closeBtn;
    private Button restoreBtn;
    private Button buyFullBtn;
    protected Button buyFoodBtn;
    protected Button buyDecoBtn;
    /// <summary>
    /// Read only inside Init, so it has to be set before Init runs.
    /// </summary>
    protected bool showDeco;
    protected Animator animator;

    /// <summary>
    /// Shared by every store. MainStoreUI and MiniStoreUI set it, and UIManager.ShowMiniStoreUI
    /// reads it to refuse a second popup.
    /// </summary>
    public static bool showing = false;

    /// <summary>
    /// Set for a popup opened from an item. It stays null for the main store.
    /// </summary>
    public ClickHandle clickHandle;


    protected void Init()
    {
        // All five children must exist. Transform.Find returns null for a missing one, and Init
        // then throws before subscribing anything.
        closeBtn = transform.Find("BtnClose").GetComponent<Button>();
        restoreBtn = transform.Find("BtnRestore").GetComponent<Button>();
        buyFullBtn = transform.Find("BtnBuyFull").GetComponent<Button>();
        buyFoodBtn = transform.Find("BtnBuyTools").GetComponent<Button>();
        buyDecoBtn = transform.Find("BtnBuyDeco").GetComponent<Button>();

        closeBtn.onClick.AddListener(OnCloseBtn);
        restoreBtn.onClick.AddListener(OnRestoreBtn);
        buyFullBtn.onClick.AddListener(OnBuyFullBtn);
        buyFoodBtn.onClick.AddListener(OnBuyFoodsBtn);
        buyDecoBtn.onClick.AddListener(OnBuyDecoBtn);

        animator = transform.GetComponent<Animator>();
        // Disables drag and scale while a store is open; Close, a watched ad and the subclasses'
        // button paths turn it back on.
        DragAndScale.usefull = false;
        AudioManager.Instance.PlaySoundEffect("");
        // Without showDeco, both buttons keep the active state they have in the prefab.
        if (showDeco)
        {
            buyFoodBtn.gameObject.SetActive(false);
            buyDecoBtn.gameObject.SetActive(true);
        }
        // These subscriptions are removed in OnDestroy. Calling Init twice on one instance would
        // subscribe each handler twice.
        IapManagerBase.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;
        IapManagerBase.instance.onRestoreSuccess += OnRestoreSuccess;
        IapManagerBase.instance.onRestoreQuerySuccess += OnRestoreQuerySuccess;
        PluginManager.Instance.OnAdsRewardHandler += OnRewardShowed;
    }

    protected void Close()
    {
        animator.SetTrigger("out");
        // Deactivation happens at once and destruction at the end of the frame. A second Close
        // skips both steps but still re-enables drag.
        if (this.gameObject != null && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
        }
        DragAndScale.usefull = true;
    }

    void OnCloseBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
        Close();
    }

    void OnRestoreBtn()
    {
        Debug.Log("restore");
        IapManagerBase.instance.Restore();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    void OnBuyFullBtn()
    {
        Debug.Log("OnBuyFullBtn");
        IapManagerBase.instance.BuyAll();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    //进客页只购买food
    void OnBuyFoodsBtn()
    {
        Debug.Log("OnBuyFoodsBtn");
        IapManagerBase.instance.BuyFoods();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    //进客页只购买deco
    void OnBuyDecoBtn()
    {
        Debug.Log("OnBuyDecoBtn");
        IapManagerBase.instance.BuyItems();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    /// <summary>
    /// Every open store is subscribed, so any purchase success closes all of them.
    /// </summary>
    public virtual void OnPurchaseItemSuccess()
    {
        Debug.Log("StoreUI::OnPurchaseItemSuccess");
        Close();
    }

    public virtual void OnRestoreSuccess()
    {
        Close();
    }

    public virtual void OnRestoreQuerySuccess()
    {
        Close();
    }

    public virtual void OnRewardShowed(string adName, int amount, bool isSkipped)
    {
        Debug.Log("StoreUI::OnRewardShowed: " + clickHandle);
        // A store opened without a click handle, as the main store is, has no item to unlock.
        if (clickHandle != null)
            clickHandle.RewardShowed(adName, amount, isSkipped);
        DragAndScale.usefull = true;
        // Detaching at once takes the store out of its canvas before the deferred Destroy
        // completes.
        this.transform.parent = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Unity calls the subclass's own OnDestroy, which reaches this method only through
    /// base.OnDestroy().
    /// </summary>
    protected void OnDestroy()
    {
        IapManagerBase.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
        IapManagerBase.instance.onRestoreSuccess -= OnRestoreSuccess;
        IapManagerBase.instance.onRestoreQuerySuccess -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnAdsRewardHandler -= OnRewardShowed;
    }

}

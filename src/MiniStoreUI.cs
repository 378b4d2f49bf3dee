/*
 * A store popup for a single locked item. Start either routes straight to an interstitial reward
 * ad or shows the popup through the base Init and the "in" animation. The shop button swaps the
 * popup for the full main store after its "out" animation. The free button starts a rewarded ad,
 * and the base class's reward handler later closes the popup. clickHandle must be assigned before
 * Start, because Start reads its lock type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MiniStoreUI : StoreUI
{
    private Button mainShopBtn;
    private Button getitFreeBtn;
    void Awake()
    {
        mainShopBtn = transform.Find("BtnMainShop").GetComponent<Button>();
        getitFreeBtn = transform.Find("BtnGetitFree").GetComponent<Button>();
        mainShopBtn.onClick.AddListener(OnMainShopBtn);
        getitFreeBtn.onClick.AddListener(OnGetitFreeBtn);
    }
    void Start()
    {
        Debug.Log("message:333");
        // On the interstitial path the popup is scaled to zero so it never appears, and it is
        // destroyed right after the ad starts. The item unlocks only if the ad callback reports
        // success.
        if (clickHandle.lockType == LockType.eInterstitial)
        {
            gameObject.transform.localScale = Vector3.zero;
            PluginManager.Instance.ShowInterstitialRewardAd((flag) => {
                if (flag)
                {
                    if (clickHandle != null)
                        clickHandle.UnLock();
                    // Clearing the handle after the first unlock means a repeated success callback
                    // finds null and unlocks nothing more.
                    clickHandle = null;
                }
            });
            Destroy(gameObject);
        }
        else
        {
            // Init reads showDeco, so ShowDecoBtn has to run before this point.
            Init();
            animator.SetTrigger("in");
            StoreUI.showing = true;
        }
    }

    void OnMainShopBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));

        animator.SetTrigger("out");

        // The 0.5 s delay lets the "out" animation play before the main store replaces this popup.
        ScheduleManager.Schedule(() => {
            if (shoppingPrefab == null)
            {
                // This prefab cache is static, so the prefab is loaded once and reused by every
                // later popup.
                shoppingPrefab = Resources.Load<GameObject>("Prefabs/MainStore");
            }
            var go = Instantiate(shoppingPrefab);
            go.transform.SetParent(transform.parent);
            go.transform.localScale = Vector3.one;
            // The edges are pushed 2000 units past the anchors on every side, so the store covers
            // well beyond its parent.
            go.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
            go.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);
            if (go.GetComponent<MainStoreUI>() == null)
            {
                go.AddComponent<MainStoreUI>();
            }
            // The new main store's Init turns drag and scale off again when its Start runs on a
            // later frame.
            DragAndScale.usefull = true;
            Destroy(this.gameObject);
        }, 0.5f, false);
    }

    void OnGetitFreeBtn()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));

        // If no ad can be shown (false), nothing changes. On success the popup stays open until
        // the reward callback in StoreUI destroys it.
        var success = PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady();
        if (success)
        {
            DragAndScale.usefull = true;
            if (clickHandle!=null)
            {
                clickHandle.AddEventHandle();
            }
        }
    }

    private static GameObject shoppingPrefab = null;

    /// <summary>
    /// This only sets the flag. UIManager calls it right after instantiating the popup, before
    /// Start runs Init.
    /// </summary>
    public void ShowDecoBtn()
    {
        showDeco = true;
    }

    /// <summary>
    /// Clearing showing after the base unsubscribes lets UIManager open another mini store.
    /// </summary>
    void OnDestroy()
    {
        base.OnDestroy();
        StoreUI.showing = false;
    }
}

/*
 * Tracks which in-app packages the player owns and which items are still locked. Ownership and
 * unlock times are stored in PlayerPrefs. A single persistent instance is built on Awake, and
 * InitGoods then fills allGoods with one Goods entry per locked item. CheckRights treats an item
 * as usable when no matching entry exists. Purchase and restore events from PluginManager record
 * ownership through SetBuy and then rebuild the list, so the list is recomputed after every
 * ownership change. SetRights removes a single entry and stamps its unlock in PlayerPrefs, so the
 * unlock survives the next rebuild.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class IapManagerBase : MonoBehaviour
{
    private static IapManagerBase _inst = null;
    public UnityAction onPurchaseItemsSuccess;
    public UnityAction onRestoreQuerySuccess;
    public UnityAction onRestoreSuccess;
    /// <summary>
    /// Holds the locked entries only. An empty list means everything is usable, which is the case
    /// once the full bundle, or all three partial packages, is owned.
    /// </summary>
    private List<Goods> allGoods = new List<Goods>();

    public static IapManagerBase instance
    {
        get
        {
            // AddComponent runs Awake at once, and Awake assigns _inst. Later reads therefore
            // return that same component.
            if (_inst==null)
            {
                GameObject go = new GameObject("[IapManager]");
                return go.AddComponent<IapManagerBase>();
            }
            return _inst;

        }
        set
        {
            _inst = value;
        }
    }
    
    //检测是否可以广告
    public bool CheckADRights()
    {
        string allPurchaseID = GetIAPID("IAPID_ALL");
        string noAdPurchaseID = GetIAPID("IAPID_NO_ADS");
        // Returns true when the full bundle or the no-ads package is owned. It returns false
        // otherwise.
        if(IsBuy(allPurchaseID)|| IsBuy(noAdPurchaseID))
        {
            return true;
        }
        return false;
    }
    //检测视频是否可以观看
    public bool CheckRights(ItemType type,int idx=-1)
    {
        foreach (Goods item in allGoods)
        {
            // The caller's index is shifted by one before the comparison, so idx 1 matches an
            // entry whose itemIdx is 2. With the default idx of -1, only entries with itemIdx 0
            // match.
            if (item.type== type  && item.itemIdx == idx + 1)
            { return false; }
        }
        return true;
    }

    //权限设置
    public bool SetRights(ItemType type, int idx,LockType lockType)
    {
        foreach (Goods item in allGoods)
        {
            if (item.type == type && item.itemIdx == idx + 1)
            {
                // Removing inside the foreach is followed directly by a return, so enumeration
                // never continues over the changed list.
                allGoods.Remove(item);
                // Uses the same "type_number" key format that AddItemsGoods reads when the list is
                // rebuilt.
                string key = type.ToString() + "_" + item.itemIdx.ToString();
                switch (lockType)
                {
                    case LockType.eVideoLock:
                        // Stores the current time in ticks. AddItemsGoods measures the 24-hour
                        // unlock window from this value.
                        PlayerPrefs.SetString(key, DateTime.Now.Ticks.ToString());
                        break;
                    case LockType.eIAPLock:
                        PlayerPrefs.SetInt(key, 1);
                        break;
                    case LockType.eInterstitial:
                        PlayerPrefs.SetString(key, DateTime.Now.Ticks.ToString());
                        break;
                    default:
                        break;
                }
                Debug.Log("SetRights for " + type.ToString() + "_" + item.itemIdx.ToString());
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps a logical package key to a store product id. It returns string.Empty on any platform
    /// other than Android and for any key it does not know.
    /// </summary>
    private string GetIAPID(string key)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            int outValue = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // When the static platformCode read from the Android helper is 32, one family of ids
            // is used; every other code uses the second family.
            if (outValue == 32)
            {
                if (key == "IAPID_ALL")
                {
                    return "net.weltanor.candy_bar_factory.unlockall";
                }
                if (key == "IAPID_ITEMS")
                {
                    return "net.weltanor.candy_bar_factory.decorations";
                }
                if (key == "IAPID_NO_ADS")
                {
                    return "net.weltanor.candy_bar_factory.noads";
                }
                if (key == "IAPID_FOODS")
                {
                    return "net.weltanor.candy_bar_factory.food";
                }
            }
            else
            {
                if (key == "IAPID_ALL")
                {
                    return "net.weltanor.candy_barfactory.unlockall";
                }
                if (key == "IAPID_ITEMS")
                {
                    return "net.weltanor.candy_barfactory.decorations";
                }
                if (key == "IAPID_NO_ADS")
                {
                    return "net.weltanor.candy_barfactory.noads";
                }
                if (key == "IAPID_FOODS")
                {
                    return "net.weltanor.candy_barfactory.food";
                }
            }
        }
        return string.Empty;
    }

    public void BuyAll()
    {
        string allPurchaseID = GetIAPID("IAPID_ALL");
        string itemsPurchaseID = GetIAPID("IAPID_ITEMS");
        string noAdPurchaseID = GetIAPID("IAPID_NO_ADS");
        string foodPurchaseID = GetIAPID("IAPID_FOODS");

        // The bundle is refused when it is already owned, or when all three parts it contains are
        // owned separately.
        if (IsBuy(allPurchaseID) || (IsBuy(itemsPurchaseID) && IsBuy(noAdPurchaseID) && IsBuy(foodPurchaseID)))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(allPurchaseID);
    }

    public void BuyItems()
    {
        string itemsPurchaseID = GetIAPID("IAPID_ITEMS");
        string allPurchaseID = GetIAPID("IAPID_ALL");
        // Each single-package purchase is also refused when the full bundle is owned, because the
        // bundle covers it.
        if (IsBuy(itemsPurchaseID) || IsBuy(allPurchaseID))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(itemsPurchaseID);
    }

    public void BuyFoods()
    {
        string foodPurchaseID = GetIAPID("IAPID_FOODS");
        string allPurchaseID = GetIAPID("IAPID_ALL");
        if (IsBuy(foodPurchaseID) || IsBuy(allPurchaseID))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(foodPurchaseID);
    }

    public void BuyADs()
    {
        string noAdPurchaseID = GetIAPID("IAPID_NO_ADS");
        string allPurchaseID = GetIAPID("IAPID_ALL");
        if (IsBuy(noAdPurchaseID) || IsBuy(allPurchaseID))
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package.");
            return;
        }
        PluginManager.Instance.PurchaseById(noAdPurchaseID);
    }

    public void Restore()
    {
        PluginManager.Instance.RestoreAllPurchases();
    }

    private void Awake()
    {
        // A second instance, such as one placed in a later scene, destroys its own GameObject so
        // that only the first one survives.
        if (_inst!=null)
        {
            Destroy(this.gameObject);
            return;
        }
        _inst = this;
        DontDestroyOnLoad(this.gameObject);
        // The goods list is built before the purchase callbacks are attached, so it is ready
        // before any purchase event can trigger a rebuild.
        InitGoods();
        this.InitIapCallback();
    }

    private void InitGoods()
    {
        string allPurchaseID = GetIAPID("IAPID_ALL");
        string itemsPurchaseID = GetIAPID("IAPID_ITEMS");
        string noAdPurchaseID = GetIAPID("IAPID_NO_ADS");
        string foodPurchaseID = GetIAPID("IAPID_FOODS");
        allGoods.Clear();
        // Leaves allGoods empty when everything is owned, so CheckRights returns true for every
        // item.
        if (IsBuy(allPurchaseID) || (IsBuy(itemsPurchaseID) && IsBuy(noAdPurchaseID)&& IsBuy(foodPurchaseID)))
        {
            return;
        }
        //约束视频可以观看
        Goods g = new Goods(ItemType.eAll, -1, GetIAPID("IAPID_ALL"), false);
        allGoods.Add(g);

        if (!IsBuy(itemsPurchaseID))
        {
            int[] candyRingShapes = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eCandyRingShape, candyRingShapes, GetIAPID("IAPID_ITEMS"));

            int[] rockCandySticks = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eRockCandyStick, rockCandySticks, GetIAPID("IAPID_ITEMS"));

            int[] candyRingRings = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eCandyRingRing, candyRingRings, GetIAPID("IAPID_ITEMS"));
            
            int[] gummyCandiesShapes = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eGummyCandiesShape, gummyCandiesShapes, GetIAPID("IAPID_ITEMS"));

            int[] pretzelSprinkles = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.ePretzelSprinkle, pretzelSprinkles, GetIAPID("IAPID_ITEMS"));

            int[] pretzelCandys = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.ePretzelCandy, pretzelCandys, GetIAPID("IAPID_ITEMS"));
        }

        if (!IsBuy(foodPurchaseID))
        {

            // Shop entries use the IAP lock, so they stay locked until SetRights writes a 1 under
            // their key. They are never unlocked by time.
            int[] shops = { 2, 3, 4, 5 };
            this.AddItemsGoods(ItemType.eShop, shops, GetIAPID("IAPID_FOODS"), LockType.eIAPLock);

            int[] candyRingSugarBixes = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eCandyRingSugarBox, candyRingSugarBixes, GetIAPID("IAPID_FOODS"));

            int[] rockCandySugarBigs = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eRockCandySugarBox, rockCandySugarBigs, GetIAPID("IAPID_FOODS"));

            int[] gummyCandiesJellos = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eGummyCandiesJello, gummyCandiesJellos, GetIAPID("IAPID_FOODS"));

            int[] gummyCandies = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eGummyCandies, gummyCandies, GetIAPID("IAPID_FOODS"));

            int[] chocolatebars = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.eChocolatebar, chocolatebars, GetIAPID("IAPID_FOODS"));

            int[] pretzelChocolates = { 2, 4, 6, 8, 10, 12 };
            this.AddItemsGoods(ItemType.ePretzelChocolate, pretzelChocolates, GetIAPID("IAPID_FOODS"));
        }


        //免广告
        if (!IsBuy(noAdPurchaseID))
        {
            Goods g1 = new Goods(ItemType.eNoADs, -1, noAdPurchaseID, false);
            allGoods.Add(g1);
        }
    }

    private void InitIapCallback()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    /// <summary>
    /// Any nonzero value stored under the product id counts as owned. A missing key reads as 0,
    /// which counts as not owned.
    /// </summary>
    private bool IsBuy(string iapId)
    {
        bool result = false;
        if (PlayerPrefs.GetInt(iapId, 0) == 0)
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    private void SetBuy(string iapId)
    {
        PlayerPrefs.SetInt(iapId, 1);
        
        // Fires onPurchaseItemsSuccess for every package that unlocks content. The no-ads package
        // alone does not fire it.
        if (iapId == GetIAPID("IAPID_ALL") || iapId == GetIAPID("IAPID_ITEMS") || iapId == GetIAPID("IAPID_FOODS"))
        {
            if (onPurchaseItemsSuccess != null)
                onPurchaseItemsSuccess();
        }

        // Both the full bundle and the no-ads package switch ads off through PluginManager.
        if (iapId == GetIAPID("IAPID_ALL") || iapId == GetIAPID("IAPID_NO_ADS"))
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
        }
    }

    /// <summary>
    /// Adds a locked entry for each number in items. Only the video and IAP lock types are handled;
    /// any other lock type adds nothing.
    /// </summary>
    private void AddItemsGoods(ItemType type, int[] items, string iapID, LockType lockType = LockType.eVideoLock)
    {
        Goods g = null;
        for (int i = 0; i < items.Length; i++)
        {
            //视频解锁保持24小时
            string key = type.ToString() + "_" + items[i].ToString();
            switch (lockType)
            {
                case LockType.eVideoLock:
                    string outStr = PlayerPrefs.GetString(key);
                    // A missing timestamp becomes "0". The elapsed time since tick 0 is far more
                    // than 24 hours, so the item counts as locked.
                    outStr = outStr.Length <= 0 ? "0" : outStr;
                    long preSaveTime = long.Parse(outStr);
                    // Converts ticks to hours. A tick is 100 ns, so 36,000,000,000 ticks make one
                    // hour. For example, an unlock 10 hours ago gives sp = 10, which is below 24,
                    // so the item is skipped and stays usable.
                    float sp = (DateTime.Now.Ticks - preSaveTime) * 0.0000001f / 3600f;
                    if (sp < 24f)
                        continue;

                    g = new Goods(type, items[i], iapID, false);
                    allGoods.Add(g);
                    break;
                case LockType.eIAPLock:
                    if (PlayerPrefs.GetInt(key) != 1)
                    {
                        g = new Goods(type, items[i], iapID, false);
                        allGoods.Add(g);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    private void OnPurchaseSuccess(string iapId)
    {
        SetBuy(iapId);
        // The list is cleared and rebuilt so that the new ownership flag removes the matching
        // entries.
        allGoods.Clear();
        InitGoods();
    }

    private void OnPurchaseFailed(string iapId)
    {
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    private void OnRestoreFailed(string iapId)
    {
    }

    private void OnRestoreQuerySuccess(string[] iapIds)
    {
        
        // A null or empty result still leads to a rebuild and to the listener being notified.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                SetBuy(iapId);
            }
        }
        
        allGoods.Clear();
        InitGoods();
        if (onRestoreQuerySuccess != null)
            onRestoreQuerySuccess();
    }

    private void OnRestoreSuccess(string iapId)
    {
        if (onRestoreSuccess != null)
            onRestoreSuccess();
    }

    private void OnRestoreCancelled(string iapId)
    {
    }

    private void OnNoRestore()
    {
    }

    private void OnProductRequestBegin()
    {
    }

    private void OnProductRequestEnd()
    {
    }

    private void OnProductsNotReady()
    {
    }
}

// Stand-in for the native plugin bridge (in-app billing, rewarded and interstitial ads, native alert).
// There is no store and no ad network here: billing answers unpaid, restore finds nothing owned, and no ad
// is shown. Only a test's own call (ReportPurchase, ReportRestore, ReportRewardWatched) reports a finished
// purchase, a restored package or a watched ad.
using System;
using UnityEngine;

public class PluginManager
{
    static PluginManager instance;
    static PluginManager() { Host.OnReset += () => instance = null; }
    public static PluginManager Instance => instance ?? (instance = new PluginManager());

    public InternalSDK internalSDk { get; } = new InternalSDK();
    public bool IsAdRemovedByIAP { get; set; }

    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    /// <summary>Asks the store to sell a package; with no store, nothing is paid.</summary>
    public void PurchaseById(string iapId)
    {
        OnStartIapEvent?.Invoke();
        Host.Print("[billing] purchase '" + iapId + "': not paid");
        OnEndIapEvent?.Invoke();
    }

    public void RestoreAllPurchases()
    {
        OnStartIapEvent?.Invoke();
        Host.Print("[billing] restore: nothing owned");
        OnEndIapEvent?.Invoke();
    }

    public void ShowInterstitialRewardAd(Action<bool> onFinished)
    {
        Host.Print("[ads] interstitial: no ad shown");
        onFinished?.Invoke(false);
    }

    public bool ShowRewardAdOrShowCrossIfRewardNotReady()
    {
        Host.Print("[ads] rewarded: no ad shown");
        return false;
    }

    /// <summary>For tests only: the store reports a finished purchase.</summary>
    public void ReportPurchase(string iapId) => OnPurchaseSuccessEvent?.Invoke(iapId);
    /// <summary>For tests only: the store reports owned packages found by a restore.</summary>
    public void ReportRestore(params string[] iapIds)
    {
        OnRestoreQuerySuccessEvent?.Invoke(iapIds);
        foreach (var id in iapIds) OnRestoreSuccessEvent?.Invoke(id);
    }
    /// <summary>For tests only: the ad network reports a rewarded ad watched to the end.</summary>
    public void ReportRewardWatched(string adName) => OnAdsRewardHandler?.Invoke(adName, 1, false);
}

/// <summary>Stand-in for the native helper: an alert dialog is printed.</summary>
public class InternalSDK
{
    public void popAlertDialog(string message) => Host.Print("[alert] " + message);
}

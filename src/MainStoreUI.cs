using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class MainStoreUI : StoreUI
{
    private Button noADsBtn;
    /// <summary>
    /// Only the no-ads button is wired here; the remaining buttons, deco included, are wired by Init
    /// in Start.
    /// </summary>
    void Awake()
    {
        noADsBtn = transform.Find("BtnNoADs").GetComponent<Button>();
        noADsBtn.onClick.AddListener(OnNoADsBtn);
        buyDecoBtn = transform.Find("BtnBuyDeco").GetComponent<Button>();
    }
    void Start()
    {
        Init();
        // The showing flag blocks ShowMiniStoreUI from opening a second store on top of this one.
        StoreUI.showing = true;
    }

    void OnNoADsBtn()
    {
        Debug.Log("OnNoADsBtn");
        IapManagerBase.instance.BuyADs();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    //进店页只购买deco
    void OnBuyDecoBtn()
    {
        Debug.Log("OnBuyDecoBtn");
        IapManagerBase.instance.BuyItems();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true));
    }

    void OnDestroy()
    {
        // Base OnDestroy unsubscribes the IAP and ad events added in Init.
        base.OnDestroy();
        StoreUI.showing = false;
    }
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("Prefabs/RateUsPopUp", RateUsPopUp);
        Host.RegisterPrefab("Prefabs/MainStore", MainStore);
        Host.RegisterPrefab("Prefabs/MiniStore", MiniStore);
        Host.RegisterPrefab("Prefabs/Lock", Lock);
        Host.RegisterPrefab("Particle/Prefab/Bit", Bit);
    }

    /// <summary>The crumbs of a bite: a particle system that plays when told.</summary>
    static GameObject Bit()
    {
        var go = Scenes.Make("Bit", null, Vector3.zero, typeof(Particle2DSystem));
        go.GetComponent<Particle2DSystem>().playOnAwake = false;
        return go;
    }

    /// <summary>The rate-us popup BasePopUp.Show lays over the Canvas; its button closes it.</summary>
    static GameObject RateUsPopUp()
    {
        var popUp = Scenes.Make("RateUsPopUp", null, Vector3.zero, typeof(RectTransform), typeof(RateUsPopUp));
        var bg = Scenes.Ui("bg", popUp.transform, Vector2.zero, new Vector2(600, 400));
        var close = Scenes.Ui("BtnClose", bg.transform, new Vector2(260, 160), new Vector2(80, 80), typeof(Button));
        close.GetComponent<Button>().onClick.AddPersistentCall(popUp.GetComponent<RateUsPopUp>(), "Close");
        return popUp;
    }

    /// <summary>The main store: the buttons MainStoreUI and StoreUI find by name, and the Animator.</summary>
    static GameObject MainStore()
    {
        var store = Shade(Scenes.Ui("MainStore", null, Vector2.zero, Vector2.zero, typeof(Animator), typeof(MainStoreUI)));
        Scenes.Ui("bg", store.transform, Vector2.zero, new Vector2(800, 600));
        Scenes.Ui("BtnClose", store.transform, new Vector2(360, 260), new Vector2(80, 80), typeof(Button));
        Scenes.Ui("BtnBuyFull", store.transform, new Vector2(0, 140), new Vector2(400, 120), typeof(Button));
        Scenes.Ui("BtnBuyTools", store.transform, new Vector2(-250, -40), new Vector2(200, 120), typeof(Button));
        Scenes.Ui("BtnBuyDeco", store.transform, new Vector2(0, -40), new Vector2(200, 120), typeof(Button));
        Scenes.Ui("BtnNoADs", store.transform, new Vector2(250, -40), new Vector2(200, 120), typeof(Button));
        Scenes.Ui("BtnRestore", store.transform, new Vector2(0, -220), new Vector2(200, 80), typeof(Button));
        return store;
    }

    /// <summary>
    /// The mini store a locked item opens: the buttons StoreUI and MiniStoreUI find by name (BtnBuyDeco
    /// hidden until ShowDecoBtn) and the Animator. No MiniStoreUI: UIManager adds it and hands it the
    /// item. Its panel sits low, below the item belts.
    /// </summary>
    static GameObject MiniStore()
    {
        var store = Shade(Scenes.Ui("MiniStore", null, Vector2.zero, Vector2.zero, typeof(Animator)));
        Scenes.Ui("bg", store.transform, new Vector2(0, -150), new Vector2(640, 400));
        Scenes.Ui("BtnClose", store.transform, new Vector2(290, 20), new Vector2(60, 60), typeof(Button));
        Scenes.Ui("BtnBuyFull", store.transform, new Vector2(0, -40), new Vector2(400, 80), typeof(Button));
        Scenes.Ui("BtnBuyTools", store.transform, new Vector2(-150, -150), new Vector2(240, 100), typeof(Button));
        Scenes.Ui("BtnBuyDeco", store.transform, new Vector2(-150, -150), new Vector2(240, 100), typeof(Button)).SetActive(false);
        Scenes.Ui("BtnGetitFree", store.transform, new Vector2(150, -150), new Vector2(240, 100), typeof(Button));
        Scenes.Ui("BtnMainShop", store.transform, new Vector2(-150, -280), new Vector2(200, 60), typeof(Button));
        Scenes.Ui("BtnRestore", store.transform, new Vector2(150, -280), new Vector2(200, 60), typeof(Button));
        return store;
    }

    /// <summary>
    /// A store's own image dims the screen: UIManager stretches the store far past every edge, so it
    /// takes the touches that miss its panel and nothing behind it is reached.
    /// </summary>
    static GameObject Shade(GameObject store)
    {
        store.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);
        return store;
    }

    /// <summary>The lock overlay ClickHandle.ShowLock puts on a locked item.</summary>
    static GameObject Lock()
    {
        var go = Scenes.Ui("Lock", null, Vector2.zero, new Vector2(60, 60));
        go.GetComponent<Image>().sprite = Resources.Load<Sprite>("image/common/lock");
        return go;
    }
}

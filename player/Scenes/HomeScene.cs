using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Home": the play button leaves for "Map" through ForChangeScene; the store button opens the main
/// store on the ShopCanvas.
/// </summary>
public static class HomeScene
{
    public static void Build()
    {
        Scenes.MainCamera();
        Scenes.EventSystem();
        RectTransform canvas = Scenes.Canvas();
        var play = Scenes.Ui("BtnPlay", canvas, new Vector2(0, -120), new Vector2(260, 260), typeof(Button), typeof(ForChangeScene));
        play.GetComponent<ForChangeScene>().sceneName = "Map";
        play.GetComponent<Button>().onClick.AddPersistentCall(play.GetComponent<ForChangeScene>(), "ChangeScene");
        Transform shopCanvas = canvas.Find("ShopCanvas");
        var store = Scenes.Ui("BtnStore", canvas, new Vector2(420, 300), new Vector2(120, 120), typeof(Button));
        store.GetComponent<Button>().onClick.AddListener(() => UIManager.ShowMainStoreUI(shopCanvas));
        shopCanvas.SetAsLastSibling();
    }
}

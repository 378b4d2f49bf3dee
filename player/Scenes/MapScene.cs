using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Map": a scroll view whose content is twice the screen wide; the five factories sit in its left
/// half, where ScrollRectHelper ends the scroll. The home button, the ShopCanvas and the hidden
/// loading overlay that loads a factory lie over it.
/// </summary>
public static class MapScene
{
    static readonly string[] factories = { "CandyRing", "GummyCandies", "RockCandy", "ChocolateBar", "Pretzel" };

    public static void Build()
    {
        Scenes.MainCamera();
        Scenes.EventSystem();
        RectTransform canvas = Scenes.Canvas();
        var view = Scenes.Stretch(Scenes.Make("ScrollView", canvas, Vector3.zero, typeof(ScrollRect)));
        var content = Scenes.Ui("Content", view.transform, Vector2.zero, new Vector2(2048, 768));
        var scroll = view.GetComponent<ScrollRect>();
        scroll.content = (RectTransform)content.transform;
        scroll.vertical = false;
        // Items' centre is the content's centre: x -1024..0 is the half shown when the scroll ends.
        var items = Scenes.Make("Items", content.transform, Vector3.zero, typeof(RectTransform));
        for (int i = 0; i < factories.Length; i++)
            Scenes.Ui(factories[i], items.transform, new Vector2(-872 + 180 * i, i % 2 == 0 ? 120 : -160), new Vector2(200, 200), typeof(Button));

        var map = Scenes.Make("Map", canvas, Vector3.zero, typeof(RectTransform), typeof(Map)).GetComponent<Map>();
        map.scrollRect = view.transform;
        map.content = content.transform;
        map.itemsParent = items;
        var home = Scenes.Ui("BtnHome", canvas, new Vector2(-442, 314), new Vector2(120, 120), typeof(Button));
        home.GetComponent<Button>().onClick.AddPersistentCall(map, "OnClickHomeBtn");
        canvas.Find("ShopCanvas").SetAsLastSibling();

        // The overlay only loads a factory (GoToScene); it runs no intro of its own.
        var overlay = Scenes.Make("Loading", canvas, Vector3.zero, typeof(RectTransform), typeof(loading));
        map.Loading = overlay.GetComponent<loading>();
        map.Loading.isStart = false;
        map.Loading.imgCake = Scenes.Ui("Cake", overlay.transform, new Vector2(0, 50), new Vector2(300, 300)).GetComponent<Image>();
        map.Loading.imgCake.gameObject.SetActive(false);
        map.Loading.animSmog = Scenes.Ui("Smog", overlay.transform, new Vector2(0, -100), new Vector2(100, 100), typeof(SerizalFrameAnimation)).GetComponent<SerizalFrameAnimation>();
        overlay.SetActive(false);
    }
}

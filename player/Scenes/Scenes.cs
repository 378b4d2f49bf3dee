using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes and prefabs the game loads by name, built in code with the objects, components and
/// wiring that the scripts look up. The screen is 1024 x 768 pixels; the main camera shows 10.24 x
/// 7.68 world units about the origin, and the Canvas maps 100 of its pixels to one world unit.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.RegisterScene("Loading", LoadingScene.Build);
        Host.RegisterScene("Home", HomeScene.Build);
        Host.RegisterScene("Map", MapScene.Build);
        Host.RegisterScene("CandyRing", CandyRingScene.Build);
        Host.RegisterScene("GummyCandies", GummyCandiesScene.Build);
        Host.RegisterScene("RockCandy", RockCandyScene.Build);
        Host.RegisterScene("ChocolateBar", ChocolateBarScene.Build);
        Host.RegisterScene("Pretzel", PretzelScene.Build);
        Prefabs.Register();
    }

    static readonly Type[] uiTypes = { typeof(RectTransform), typeof(Image), typeof(RawImage), typeof(Button), typeof(Toggle),
        typeof(Slider), typeof(ScrollRect), typeof(GridLayoutGroup), typeof(Canvas) };

    /// <summary>
    /// Makes an object named name under parent at a local position with the given components. An
    /// object with a UI component gets a RectTransform, and position is then its anchored position.
    /// </summary>
    public static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        bool ui = components.Any(t => uiTypes.Contains(t)) || (parent is RectTransform && components.Length == 0);
        var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.SetParent(parent, false);
        if (go.transform is RectTransform rect) rect.anchoredPosition3D = position;
        else go.transform.localPosition = position;
        foreach (var t in components.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
        return go;
    }

    /// <summary>A sprite showing url, touchable through a box collider of the given size.</summary>
    public static GameObject Sprite(string name, Transform parent, Vector3 position, string url, Vector2 size, params Type[] components)
    {
        var go = Make(name, parent, position, new[] { typeof(SpriteRenderer), typeof(DynamicAsset) }.Concat(components).ToArray());
        if (url != null) go.GetComponent<DynamicAsset>().url = url;
        if (size != Vector2.zero) go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>A UI element of the given size showing an image.</summary>
    public static GameObject Ui(string name, Transform parent, Vector2 position, Vector2 size, params Type[] components)
    {
        var go = Make(name, parent, position, new[] { typeof(Image) }.Concat(components).ToArray());
        ((RectTransform)go.transform).sizeDelta = size;
        return go;
    }

    /// <summary>A step of a factory: a child of its root, active only when it is Step1.</summary>
    public static T Step<T>(Transform root, string name) where T : StepBase
    {
        var go = Make(name, root, Vector3.zero, typeof(T));
        go.SetActive(name == "Step1");
        return go.GetComponent<T>();
    }

    /// <summary>
    /// A screen-sized canvas of a step's own for its lists and buttons; it hides with the step and
    /// lies under the shared Canvas, so the stores opened there take the touches.
    /// </summary>
    public static RectTransform StepCanvas(Transform step, string name = "UI")
    {
        var ui = Make(name, step, Vector3.zero, typeof(Canvas));
        ui.GetComponent<Canvas>().sortingOrder = -1;
        var rect = (RectTransform)ui.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.localScale = new Vector3(0.01f, 0.01f, 1);
        return rect;
    }

    /// <summary>Taps on the sprite call target's method, with the argument when one is given.</summary>
    public static GameObject Touch(GameObject go, UnityEngine.Object target, string method, object argument = null)
    {
        var touch = go.AddComponent<SpriteTouch>();
        if (argument == null) touch.onClick.AddPersistentCall(target, method);
        else touch.onClick.AddPersistentCall(target, method, argument);
        return go;
    }

    /// <summary>An animation clip of the given length on go that sends its event at the end.</summary>
    public static Animation Clip(GameObject go, string name, float length, string eventName)
    {
        var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        var clip = new AnimationClip { length = length };
        clip.AddEvent(new AnimationEvent { time = length, functionName = eventName });
        anim.AddClip(clip, name);
        return anim;
    }

    public static Camera MainCamera()
    {
        var go = Make("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        go.tag = "MainCamera";
        return go.GetComponent<Camera>();
    }

    public static EventSystem EventSystem() => Make("EventSystem", null, Vector3.zero, typeof(EventSystem)).GetComponent<EventSystem>();

    /// <summary>The screen-covering Canvas with the ShopCanvas that the stores open on.</summary>
    public static RectTransform Canvas()
    {
        var canvas = Make("Canvas", null, Vector3.zero, typeof(Canvas));
        var rect = (RectTransform)canvas.transform;
        rect.sizeDelta = new Vector2(Screen.width, Screen.height);
        rect.localScale = new Vector3(0.01f, 0.01f, 1);
        Stretch(Make("ShopCanvas", rect, Vector3.zero, typeof(RectTransform)));
        return rect;
    }

    /// <summary>Makes a UI element fill its parent.</summary>
    public static GameObject Stretch(GameObject go)
    {
        var rect = (RectTransform)go.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
        return go;
    }

    /// <summary>
    /// The parts every factory shares: camera, EventSystem, Canvas with the recipe menu, its button
    /// and the Next button, and the root object holding the game component and the hint finger.
    /// </summary>
    public static GameObject Factory(string name, Type game, params MenuUI.Ingredient[] ingredients)
    {
        MainCamera();
        EventSystem();
        RectTransform canvas = Canvas();
        var menu = Make("Menu", canvas, Vector3.zero, typeof(RectTransform), typeof(MenuUI));
        menu.GetComponent<MenuUI>().ingredients = ingredients;
        menu.transform.localScale = Vector3.zero;
        var bg = Ui("bg", menu.transform, Vector2.zero, new Vector2(500, 600));
        var content = Make("content", bg.transform, Vector3.zero, typeof(RectTransform));
        foreach (MenuUI.Ingredient item in Enum.GetValues(typeof(MenuUI.Ingredient)))
        {
            var row = Make(item.ToString(), content.transform, Vector3.zero, typeof(RectTransform));
            Make("tick", row.transform, Vector3.zero, typeof(RectTransform));
            row.SetActive(false);
        }
        var close = Ui("BtnClose", bg.transform, new Vector2(220, 270), new Vector2(60, 60), typeof(Button));
        close.GetComponent<Button>().onClick.AddPersistentCall(menu.GetComponent<MenuUI>(), "Close");
        var menuBtn = Ui("MenuBtn", canvas, new Vector2(-442, 314), new Vector2(120, 120), typeof(Button), typeof(UITouchScale));
        menuBtn.GetComponent<Button>().onClick.AddPersistentCall(menu.GetComponent<MenuUI>(), "Show");
        Ui("NextBtn", canvas, new Vector2(432, -304), new Vector2(140, 140), typeof(Button), typeof(UITouchScale)).SetActive(false);
        canvas.Find("ShopCanvas").SetAsLastSibling();
        var root = Make(name, null, Vector3.zero, game);
        Sprite("Finger", root.transform, new Vector3(0, 0, -5), "common/finger.png", Vector2.zero).SetActive(false);
        return root;
    }
}

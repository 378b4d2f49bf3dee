using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The components a scene attaches and no script calls, each in the small scene it needs,
/// played through its own input path.
/// </summary>
public class ComponentTests : Play
{
    // A static of the game: a store left open by an earlier run must not leave it off here.
    public ComponentTests() => DragAndScale.usefull = true;

    /// <summary>The screen point of a world point (the camera shows 100 pixels a unit).</summary>
    static Vector2 At(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

    /// <summary>Moves the held pointer to a world point in steps over a third of a second.</summary>
    static void DragTo(float x, float y)
    {
        Vector2 from = Input.HostPointer, to = At(x, y);
        for (int i = 1; i <= 10; i++)
        {
            Input.HostMove(from + (to - from) * (i / 10f));
            Host.Frame();
        }
    }

    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + ", got " + actual);

    static Touch Finger(int id, Vector2 position, Vector2 delta, TouchPhase phase) =>
        new Touch { fingerId = id, position = position, deltaPosition = delta, phase = phase };

    /// <summary>A sticker board: the screen Canvas (DragAndScale's default rect) and one sticker.</summary>
    static GameObject Stickers()
    {
        GameObject sticker = null;
        Host.Build(() =>
        {
            Scenes.MainCamera();
            Scenes.Canvas();
            var board = Scenes.Make("Stickers", null, Vector3.zero, typeof(DragAndScale));
            sticker = Scenes.Sprite("Sticker", board.transform, new Vector3(-2, 0, 0), "sticker/star.png", new Vector2(1, 1));
        });
        Host.Frame();
        return sticker;
    }

    [Fact]
    public void DragAndScaleDragsPinchesAndTwistsASticker()
    {
        Transform sticker = Stickers().transform;
        var look = sticker.GetComponent<SpriteRenderer>();
        Player.Down("Stickers/Sticker");
        Assert.Equal(0.8f, look.color.a, 3);
        Assert.Equal(1.03f, sticker.localScale.x, 3);

        // One finger past dragSensitivity drags it, in front of the camera's near plane.
        DragTo(0, 1);
        Near(new Vector3(0, 1, sticker.position.z), sticker.position);
        Assert.Equal(-10 + Camera.main.nearClipPlane, sticker.position.z, 3);
        Player.Up();
        Near(new Vector3(0, 1, 0), sticker.position);
        Assert.Equal(1f, look.color.a);
        Assert.Equal(1f, sticker.localScale.x, 3);

        // Two fingers: the first lands on the sticker (it is the pointer), the second 100 px away.
        Vector2 a = At(0, 1);
        Input.HostPress(a);
        Input.HostTouches(Finger(0, a, Vector2.zero, TouchPhase.Began), Finger(1, a + new Vector2(100, 0), Vector2.zero, TouchPhase.Began));
        Host.Frame();
        // Spreading them by more than scaleSensitivity grows it by scaleUnit.
        Input.HostTouches(Finger(0, a, Vector2.zero, TouchPhase.Stationary), Finger(1, a + new Vector2(250, 0), new Vector2(150, 0), TouchPhase.Moved));
        Host.Frame();
        Assert.Equal(1.03f * 1.1f, sticker.localScale.x, 3);
        // Turning the second finger 30 degrees about the first twists it counter-clockwise: by the
        // angle between the fingers' line and that line moved on by this frame's deltas.
        Vector2 turned = new Vector2(250 * Mathf.Cos(30 * Mathf.Deg2Rad), 250 * Mathf.Sin(30 * Mathf.Deg2Rad));
        Input.HostTouches(Finger(0, a, Vector2.zero, TouchPhase.Stationary), Finger(1, a + turned, turned - new Vector2(250, 0), TouchPhase.Moved));
        Host.Frame();
        // (That line is at 30 degrees, moved on at 53.8.)
        const float twist = 23.8f;
        Assert.Equal(twist, sticker.eulerAngles.z, 1);
        Assert.Equal(1.03f * 1.1f, sticker.localScale.x, 3);
        // Fingers held still neither turn nor scale it; lifting them drops it where it is.
        Input.HostTouches(Finger(0, a, Vector2.zero, TouchPhase.Stationary), Finger(1, a + turned, Vector2.zero, TouchPhase.Stationary));
        Host.Run(0.2f);
        Assert.Equal(twist, sticker.eulerAngles.z, 1);
        Input.HostTouches();
        Player.Up();
        Assert.Equal(1.03f * 1.1f - 0.03f, sticker.localScale.x, 3);
        Near(new Vector3(0, 1, 0), sticker.position);
        Assert.Equal(twist, sticker.eulerAngles.z, 1);
        NoErrors();
    }

    [Fact]
    public void DragAndScaleStopsWhenOffAndRemovesAStickerDraggedOutOfItsRect()
    {
        GameObject sticker = Stickers();
        // The stores turn it off while they are open.
        DragAndScale.usefull = false;
        Player.Down("Stickers/Sticker");
        DragTo(0, 0);
        Player.Up();
        Near(new Vector3(-2, 0, 0), sticker.transform.position);
        Assert.Equal(1f, sticker.GetComponent<SpriteRenderer>().color.a);

        DragAndScale.usefull = true;
        Player.Down("Stickers/Sticker");
        DragTo(4, 0);
        Near(new Vector3(4, 0, sticker.transform.position.z), sticker.transform.position);
        // Past the Canvas edge the sticker is removed.
        DragTo(5.3f, 0);
        Player.Up();
        Assert.True(sticker == null);
        Assert.Null(GameObject.Find("Stickers/Sticker"));
        NoErrors();
    }

    [Fact]
    public void UITouchScaleSquashesAPressedButtonAndSoundsItsClick()
    {
        Host.Build(() => Scenes.Factory("CandyRing", typeof(CandyRing.CandyRing), MenuUI.Ingredient.sugar200g));
        Host.Frame();
        Transform menuBtn = GameObject.Find("Canvas/MenuBtn").transform;
        Player.Down("Canvas/MenuBtn");
        Host.Run(0.1f);
        Assert.True(menuBtn.localScale.x > 1 && menuBtn.localScale.y < 1, "squashed: " + menuBtn.localScale);
        Assert.False(Printed("[sound] UI/button_common"));
        Player.Up();
        Assert.True(Printed("[sound] UI/button_common"));
        Assert.Equal(Vector3.one, Find<MenuUI>("Canvas/Menu").transform.localScale);
        Host.Run(0.5f);
        Near(Vector3.one, menuBtn.localScale);

        // A button that cannot be pressed neither squashes nor sounds.
        menuBtn.GetComponent<Button>().interactable = false;
        int sounds = Host.Lines.FindAll(l => l == "[sound] UI/button_common").Count;
        Player.Down("Canvas/MenuBtn");
        Host.Run(0.1f);
        Player.Up();
        Assert.Equal(Vector3.one, menuBtn.localScale);
        Assert.Equal(sounds, Host.Lines.FindAll(l => l == "[sound] UI/button_common").Count);
        NoErrors();
    }

    [Fact]
    public void PressSwitchClicksWhenPressedAndReleasedOnItsOwnCollider()
    {
        var events = new List<string>();
        PressSwitch button = null;
        Host.Build(() =>
        {
            Scenes.MainCamera();
            Scenes.EventSystem();
            // A panel of the UI lies over the switch's right part.
            Scenes.Ui("Panel", Scenes.Canvas(), new Vector2(100, 0), new Vector2(100, 100));
            button = Scenes.Sprite("Switch", null, Vector3.zero, "common/switch.png", new Vector2(2, 2), typeof(PressSwitch)).GetComponent<PressSwitch>();
            button.layerMask = 1;
            button.onPress.AddListener(() => events.Add("press"));
            button.onClick.AddListener(() => events.Add("click"));
            button.onRelease.AddListener(() => events.Add("release"));
        });
        Host.Frame();
        Player.Tap("Switch -0.5 0");
        Assert.Equal(new[] { "press", "click", "release" }, events);

        // Released off it: no click.
        events.Clear();
        Player.Down("Switch -0.5 0");
        DragTo(3, 0);
        Player.Up();
        Assert.Equal(new[] { "press", "release" }, events);

        // Pressed where the UI lies over it, or while its collider is off: nothing.
        events.Clear();
        Player.Tap("Switch 0.9 0");
        button.GetComponent<Collider2D>().enabled = false;
        Player.Tap("Switch -0.5 0");
        Assert.Empty(events);
        NoErrors();
    }

    [Fact]
    public void ClickHandlesPassTheirEventsOnlyForItemsTheShopLeavesFree()
    {
        var items = new List<GameObject>();
        Host.Build(() =>
        {
            Scenes.MainCamera();
            Scenes.EventSystem();
            RectTransform canvas = Scenes.Canvas();
            for (int i = 0; i < 2; i++)
            {
                items.Add(Scenes.Sprite("Touch" + i, null, new Vector3(-3, 1.5f - 3 * i, 0), "common/box.png", new Vector2(1, 1), typeof(SpriteTouch), typeof(SpriteTouchClickHandle)));
                items.Add(Scenes.Sprite("Switch" + i, null, new Vector3(0, 1.5f - 3 * i, 0), "common/box.png", new Vector2(1, 1), typeof(PressSwitch), typeof(PressSwitchClickHandle)));
                items[items.Count - 1].GetComponent<PressSwitch>().layerMask = 1;
                items.Add(Scenes.Ui("Button" + i, canvas, new Vector2(300, 150 - 300 * i), new Vector2(100, 100), typeof(Button), typeof(ColliderHandle)));
            }
        });
        var fired = new List<string>();
        foreach (GameObject item in items)
        {
            // Slot 0 of a sugar box is free, slot 1 locked.
            ClickHandle handle = item.GetComponent<ClickHandle>();
            handle.InitLock(ItemType.eCandyRingSugarBox, item.name.EndsWith("0") ? 0 : 1);
            handle.OnClick = go => fired.Add("click " + go.name);
            if (handle is SpriteTouchClickHandle touch)
            {
                touch.onTouchDown = go => fired.Add("down " + go.name);
                touch.onTouchUp = go => fired.Add("up " + go.name);
            }
            if (handle is PressSwitchClickHandle press)
            {
                press.onTouchDown = go => fired.Add("down " + go.name);
                press.onTouchUp = go => fired.Add("up " + go.name);
            }
        }
        Host.Frame();
        Assert.NotNull(GameObject.Find("Switch1/[LOCK]"));
        Assert.NotNull(GameObject.Find("Canvas/Button1/[LOCK]"));

        foreach (string item in new[] { "Touch0", "Switch0", "Canvas/Button0", "Touch1", "Switch1", "Canvas/Button1" }) Player.Tap(item);
        // A locked item still passes its release on, never its press or click.
        Assert.Equal(new[] { "down Touch0", "up Touch0", "click Touch0", "down Switch0", "click Switch0", "up Switch0", "click Button0",
            "up Touch1", "up Switch1" }, fired);

        // Buying the whole game (its id is empty off Android) unlocks them.
        fired.Clear();
        PluginManager.Instance.ReportPurchase("");
        Host.Frame();
        Assert.Null(GameObject.Find("Switch1/[LOCK]"));
        Assert.Null(GameObject.Find("Canvas/Button1/[LOCK]"));
        foreach (string item in new[] { "Touch1", "Switch1", "Canvas/Button1" }) Player.Tap(item);
        Assert.Equal(new[] { "down Touch1", "up Touch1", "click Touch1", "down Switch1", "click Switch1", "up Switch1", "click Button1" }, fired);
        NoErrors();
    }

    /// <summary>A draggable sprite with the given keeper component.</summary>
    static T Draggable<T>(string name, Vector3 position) where T : Component =>
        Scenes.Sprite(name, null, position, "common/box.png", new Vector2(1, 1), typeof(SpriteDrag), typeof(T)).GetComponent<T>();

    static Transform Mark(string name, float x, float y) => Scenes.Make(name, null, new Vector3(x, y, 0)).transform;

    [Fact]
    public void SpriteDragLineKeepsTheDraggedSpriteOnItsLine()
    {
        Host.Build(() =>
        {
            Scenes.MainCamera();
            // A line leaning less than 45 degrees follows x; a steep one follows y, from either end.
            var slider = Draggable<SpriteDragLine>("Slider", new Vector3(-2, 0, 0));
            slider.dragStartPos = Mark("SliderStart", -2, 0);
            slider.dragEndPos = Mark("SliderEnd", 2, 1);
            var lift = Draggable<SpriteDragLine>("Lift", new Vector3(4, -2, 0));
            lift.dragStartPos = Mark("LiftTop", 4.5f, 2);
            lift.dragEndPos = Mark("LiftBottom", 4, -2);
        });
        Host.Frame();
        Transform slider = GameObject.Find("Slider").transform, lift = GameObject.Find("Lift").transform;
        Player.Down("Slider");
        DragTo(0, 3);
        Near(new Vector3(0, 0.5f, 0), slider.position);
        DragTo(4.5f, -1);
        Player.Up();
        Near(new Vector3(2, 1, 0), slider.position);

        Player.Down("Lift");
        DragTo(0, 0);
        Near(new Vector3(4.25f, 0, 0), lift.position);
        DragTo(4, 3.5f);
        Player.Up();
        Near(new Vector3(4.5f, 2, 0), lift.position);
        NoErrors();
    }

    [Fact]
    public void SpriteDragRectHoldsTheDraggedSpriteInItsRect()
    {
        Host.Build(() =>
        {
            Scenes.MainCamera();
            Transform leftBottom = Mark("LeftBottom", -3, -1.5f), rightTop = Mark("RightTop", 3, 1.5f);
            var box = Draggable<SpriteDragRect>("Box", new Vector3(-1.5f, 0, 0));
            box.leftBottom = leftBottom;
            box.rightTop = rightTop;
            // The card keeps its whole picture (1 x 1) inside, so its centre stays 0.5 off the edges.
            var card = Draggable<SpriteDragRect>("Card", new Vector3(1.5f, 0, 0));
            card.leftBottom = leftBottom;
            card.rightTop = rightTop;
            card.ignoreDragSize = false;
        });
        Host.Frame();
        Transform box = GameObject.Find("Box").transform, card = GameObject.Find("Card").transform;
        // Dragged up in steps of 0.32, each stops at its last step inside.
        Player.Down("Box");
        DragTo(-1.5f, 3.2f);
        Player.Up();
        Near(new Vector3(-1.5f, 1.28f, 0), box.position);
        Player.Down("Card");
        DragTo(1.5f, 3.2f);
        Near(new Vector3(1.5f, 0.96f, 0), card.position);
        // Back inside, it follows the pointer again.
        DragTo(0.5f, 0);
        Player.Up();
        Near(new Vector3(0.5f, 0, 0), card.position);
        NoErrors();
    }
}

/*
 * Builds the CandyRing scene hierarchy in code: Build creates the factory root, then each
 * BuildStepN makes a step component under it and fills that step's public fields with the sprites,
 * triggers and UI it drives. Small helpers keep the wiring uniform: Touch routes taps to
 * OnClickSingle with the tapped sprite, Drag adds a SpriteDrag that starts switched off, Enable
 * flips only the input parts of a sprite, and Trigger turns a collider into a kinematic trigger
 * that calls a step method. Belt, BeltItem, Cells and Rings are shared between steps, so Step2 and
 * Step6 get the same belt layout, and Steps 5 to 8 place their cells at the same x positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CR = CandyRing;

/// <summary>
/// "CandyRing": the shared Step1 (ingredients circle the cake, then the play button), Step2 (sugar
/// belt, box, lemon drops and glucose syrup into the pot on the stove belt), Step3 (the stove
/// button, the stirring arm over the pot), Step4 (the mold list), Step5 (the pipe fills the four
/// mold cells), Step6 (the ring belt, a ring dropped on each cell), Step7 (the freezer door and
/// button), Step8 (the four candies) and StepEat. World sprites are tapped and dragged through their
/// colliders; each step's lists and buttons sit on its own canvas "UI", below the shared Canvas.
/// </summary>
public static class CandyRingScene
{
    /// <summary>
    /// Prefix for every picture path handed to Scenes.Sprite here; sprites given a null url get no
    /// picture from this builder.
    /// </summary>
    const string Art = "1candy_ring_cut/";
    /// <summary>
    /// Centres of the four mold cells, 1.6 apart and symmetric about 0; Step8's tappable copies use
    /// the same values, so they line up with the cells below them.
    /// </summary>
    static readonly float[] cellX = { -2.4f, -0.8f, 0.8f, 2.4f };

    public static void Build()
    {
        // Every step below is created under this root transform; the ingredient list goes to the
        // factory with the CR.CandyRing component type.
        var root = Scenes.Factory("CandyRing", typeof(CR.CandyRing), MenuUI.Ingredient.sugar300g, MenuUI.Ingredient.lemon2drops,
            MenuUI.Ingredient.glucose_syrup100ml, MenuUI.Ingredient.candies30g, MenuUI.Ingredient.pedestalx4).transform;
        // Each builder needs only the root, not anything made by another builder, so this order
        // only sets the order in which the steps are created.
        BuildStep1(root);
        BuildStep2(root);
        BuildStep3(root);
        BuildStep4(root);
        BuildStep5(root);
        BuildStep6(root);
        BuildStep7(root);
        BuildStep8(root);
        BuildStepEat(root);
    }

    /// <summary>A sprite whose taps reach step.OnClickSingle(itself).</summary>
    static GameObject Touch(string name, Transform parent, Vector3 position, string url, Vector2 size, Component step, bool on = true)
    {
        // The sprite passes itself as the argument, so one OnClickSingle handler on the step can
        // tell which sprite was tapped.
        var go = Scenes.Sprite(name, parent, position, url, size);
        Scenes.Touch(go, step, "OnClickSingle", go);
        // With on false, only the touch and collider parts are switched off; the sprite stays
        // active and visible.
        if (!on) Enable(go, false);
        return go;
    }

    /// <summary>A sprite dragged with the pointer, off until its step turns it on.</summary>
    static GameObject Drag(string name, Transform parent, Vector3 position, string url, Vector2 size, params Type[] more)
    {
        // SpriteDrag always comes first in the component list and the caller's extra types follow;
        // the lemon uses this to add a SpriteTouch.
        var go = Scenes.Sprite(name, parent, position, url, size, new[] { typeof(SpriteDrag) }.Concat(more).ToArray());
        // Dragging, touching and the collider all start off, so nothing can be picked up until the
        // step enables it.
        Enable(go, false);
        return go;
    }

    static void Enable(GameObject go, bool on)
    {
        // Only SpriteDrag, SpriteTouch and Collider2D are toggled; renderers and actions such as
        // RotationAction keep their own state. Collider2D derives from Behaviour, which is why it
        // can be matched and switched in the same loop.
        foreach (Behaviour b in go.GetComponents<Behaviour>().Where(b => b is SpriteDrag || b is SpriteTouch || b is Collider2D)) b.enabled = on;
    }

    /// <summary>A kinematic trigger whose ColliderEvent enter calls step.method(arg) (or method() without arg).</summary>
    static ColliderEvent Trigger(GameObject go, Component step, string enter, GameObject arg)
    {
        // As a trigger the collider reports overlaps without pushing the other body away.
        go.GetComponent<Collider2D>().isTrigger = true;
        // The kinematic Rigidbody2D lets the trigger report contacts while the object is moved by
        // its transform rather than by physics.
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var ev = go.AddComponent<ColliderEvent>();
        // A null arg selects the parameterless overload, so the handler is called as method()
        // rather than method(arg).
        if (arg == null) ev.onTriggerEnter.AddPersistentCall(step, enter);
        else ev.onTriggerEnter.AddPersistentCall(step, enter, arg);
        // The ColliderEvent is returned so that callers can chain an onTriggerExit listener.
        return ev;
    }

    static Button Button(string name, Transform parent, Vector2 position, Vector2 size, Component target, string method)
    {
        var b = Scenes.Ui(name, parent, position, size, typeof(Button)).GetComponent<Button>();
        b.onClick.AddPersistentCall(target, method);
        return b;
    }

    /// <summary>
    /// A belt three screens wide whose middle third, the ItemBox with its Items grid, is one screen
    /// right of the view until BeltMoveIn slides the belt one screen left.
    /// </summary>
    static RectTransform Belt(RectTransform ui, string name, float cell, float spacing, int count, out Transform items)
    {
        // With the pivot on the left edge, the belt's left edge sits at x = -Screen.width/2 on the
        // canvas, and the belt spans three screen widths to the right of that.
        var belt = (RectTransform)Scenes.Make(name, ui, new Vector3(-Screen.width / 2f, 180, 0)).transform;
        belt.pivot = new Vector2(0, 0.5f);
        // The height leaves 20 pixels above and below a cell; for example, a 150-pixel cell gives
        // a 190-pixel belt.
        belt.sizeDelta = new Vector2(3 * Screen.width, cell + 40);
        var box = (RectTransform)Scenes.Make("ItemBox", belt, Vector3.zero).transform;
        box.sizeDelta = new Vector2(Screen.width, cell + 40);
        // This offset centres the row of items in the box. On a screen 1024 pixels wide with 5
        // cells of 150 and spacing 40, it gives (1024 - 5*190)/2 = 37.
        var grid = Scenes.Make("Items", box, new Vector3((Screen.width - count * (cell + spacing)) / 2, 0, 0), typeof(GridLayoutGroup));
        grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cell, cell);
        grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(spacing, 0);
        items = grid.transform;
        return belt;
    }

    /// <summary>The belt item template: a Button over Box/Back, Box/Icon and Box/Front.</summary>
    static Transform BeltItem(RectTransform ui, string name, float cell, bool backAndFront)
    {
        // The Button is on the item root, so a tap anywhere on the item reaches it.
        var item = Scenes.Make(name, ui, Vector3.zero, typeof(Button));
        var box = Scenes.Make("Box", item.transform, Vector3.zero).transform;
        // Children are drawn in sibling order, so Back, Icon and Front end up behind, in the
        // middle and in front.
        if (backAndFront) Scenes.Ui("Back", box, Vector2.zero, new Vector2(cell, cell));
        Scenes.Ui("Icon", box, Vector2.zero, new Vector2(cell, cell), typeof(DynamicAsset));
        if (backAndFront) Scenes.Ui("Front", box, Vector2.zero, new Vector2(cell, cell));
        // The template stays inactive, so it never appears by itself on the canvas.
        item.SetActive(false);
        return item.transform;
    }

    /// <summary>The four mold cells WaterInBowl1..4 under parent.</summary>
    static GameObject[] Cells(Transform parent, bool colliders, bool shown)
    {
        // Each cell sits 0.1 in front of its parent and carries a SpriteMask. The 1.2 by 1 size is
        // passed only when colliders is true, and Vector2.zero otherwise.
        var cells = Enumerable.Range(0, 4).Select(i => Scenes.Sprite("WaterInBowl" + (i + 1), parent, new Vector3(cellX[i], 0, -0.1f),
            null, colliders ? new Vector2(1.2f, 1) : Vector2.zero, typeof(SpriteMask))).ToArray();
        // shown switches only the renderer, so hidden cells stay active and keep their colliders.
        foreach (var c in cells) c.GetComponent<SpriteRenderer>().enabled = shown;
        return cells;
    }

    /// <summary>The ring sitting on each cell.</summary>
    static GameObject[] Rings(GameObject[] cells, bool shown)
    {
        // Each ring is a child of its cell, 0.3 above it and 0.1 in front, so it moves with the
        // cell.
        var rings = cells.Select(c => Scenes.Sprite("ring", c.transform, new Vector3(0, 0.3f, -0.1f), null, Vector2.zero)).ToArray();
        foreach (var r in rings) r.GetComponent<SpriteRenderer>().enabled = shown;
        return rings;
    }

    static void BuildStep1(Transform root)
    {
        var s = Scenes.Step<Step1>(root, "Step1");
        s.cake = Scenes.Sprite("cake", s.transform, Vector3.zero, Art + "1/cake.png", Vector2.zero);
        s._ingredients = Enumerable.Range(0, 5).Select(i =>
        {
            // All five ingredients start at (7, 0, -1), with pictures 1.png to 5.png; their orbit
            // action stays disabled until the step starts it.
            var go = Scenes.Sprite(i.ToString(), s.transform, new Vector3(7, 0, -1), Art + "1/" + (i + 1) + ".png", Vector2.zero, typeof(CircleAngularAction));
            go.GetComponent<CircleAngularAction>().enabled = false;
            return go;
        }).ToArray();
        // The play button calls OnPlayBtn on the step and is hidden until the step shows it.
        s.playBtn = Button("PlayBtn", Scenes.StepCanvas(s.transform), Vector2.zero, new Vector2(200, 200), s, "OnPlayBtn").gameObject;
        s.playBtn.SetActive(false);
    }

    static void BuildStep2(Transform root)
    {
        var s = Scenes.Step<CR.Step2>(root, "Step2");
        var ui = Scenes.StepCanvas(s.transform);
        // The belt uses 150-pixel cells 40 apart for 5 items; itemsParent receives the Items grid
        // that the belt builds.
        s.sugarBelt = Belt(ui, "SugarBelt", 150, 40, 5, out s.itemsParent);
        // The item graphics are 140 pixels, 10 less than the grid cell they occupy.
        s.scrollItem = BeltItem(ui, "SugarItem", 140, true);
        var stove = Scenes.Sprite("stove", s.transform, new Vector3(7.68f, -1.2f, 0), Art + "2/stove.png", Vector2.zero);
        // The stove itself is the stoveBelt, so moving it carries the pot and everything poured
        // into it; it starts at x 7.68.
        s.stoveBelt = stove.transform;
        // The z values from -0.1 to -0.4 stack the contents in front of the pot in this order:
        // sugar, then lemon, then syrup in front.
        Scenes.Sprite("pot", stove.transform, new Vector3(0, 0, -0.1f), Art + "2/pot.png", Vector2.zero);
        s.sugarInPot = Scenes.Sprite("sugarInPot", stove.transform, new Vector3(0, 0, -0.2f), null, Vector2.zero);
        s.lemonInPot = Scenes.Sprite("lemonInPot", stove.transform, new Vector3(0, 0, -0.3f), Art + "2/lemoninpot.png", Vector2.zero);
        s.glucoseSyrupInPot = Scenes.Sprite("glucoseSyrupInPot", stove.transform, new Vector3(0, 0, -0.4f), Art + "2/syrupinpot.png", Vector2.zero);
        // Only the renderers are turned off, so the contents stay active and can be revealed just
        // by enabling them.
        foreach (var go in new[] { s.sugarInPot, s.lemonInPot, s.glucoseSyrupInPot }) go.GetComponent<SpriteRenderer>().enabled = false;
        // The box receives taps as soon as it is active, but it starts inactive. Its Icon child
        // has no picture here.
        s.box = Touch("box", s.transform, new Vector3(0, 0, -1), null, new Vector2(1.4f, 1.6f), s);
        Scenes.Sprite("Icon", s.box.transform, Vector3.zero, null, Vector2.zero);
        s.box.SetActive(false);
        s.plate = Scenes.Sprite("plate", s.transform, new Vector3(-7, 2.4f, -1), Art + "2/plate.png", Vector2.zero);
        // The lemon is a child of the plate, so it moves with the plate until it is dragged.
        s.lemon = Drag("lemon", s.plate.transform, new Vector3(0, 0.2f, -0.1f), Art + "2/lemon0.png", new Vector2(1, 1), typeof(SpriteTouch));
        // Drag adds the SpriteTouch but does not wire it, so the lemon's tap to
        // OnClickSingle(lemon) is connected here.
        s.lemon.GetComponent<SpriteTouch>().onClick.AddPersistentCall(s, "OnClickSingle", s.lemon);
        // The drop under the lemon is active but has its renderer off.
        Scenes.Sprite("drop", s.lemon.transform, new Vector3(0, -0.5f, 0), Art + "2/drop.png", Vector2.zero).GetComponent<SpriteRenderer>().enabled = false;
        s.glucoseSyrup = Drag("glucose_syrup", s.transform, new Vector3(7, 0.8f, -1), Art + "2/glucose_syrup.png", new Vector2(0.8f, 1.6f));
        // The pouring stream starts inactive under the syrup bottle, 0.5 left of it and 1 below.
        Scenes.Sprite("fall", s.glucoseSyrup.transform, new Vector3(-0.5f, -1, 0), Art + "2/fall.png", Vector2.zero).SetActive(false);
    }

    static void BuildStep3(Transform root)
    {
        var s = Scenes.Step<CR.Step3>(root, "Step3");
        // The pot is sized 3 by 1.2 and carries the three ingredient pictures and the mixture as
        // children.
        var pot = Scenes.Sprite("pot", s.transform, new Vector3(0, -1.2f, 0), Art + "2/pot.png", new Vector2(3, 1.2f));
        s.ingredients = Scenes.Make("ingredients", pot.transform, new Vector3(0, 0, -0.1f));
        // All three ingredient pictures sit at the same point, so they overlap in the pot.
        foreach (string n in new[] { "sugar", "lemon", "syrup" }) Scenes.Sprite(n, s.ingredients.transform, Vector3.zero, Art + "3/" + n + ".png", Vector2.zero);
        s.mixture = Scenes.Sprite("mixture", pot.transform, new Vector3(0, 0, -0.2f), null, Vector2.zero);
        s.mixture.GetComponent<SpriteRenderer>().enabled = false;
        s.fire = Scenes.Sprite("fire", s.transform, new Vector3(0, -2.3f, 0), Art + "3/fire.png", Vector2.zero);
        s.fire.SetActive(false);
        // The stove button is the only sprite in this step that can be tapped from the start.
        s.machineButton = Touch("button", s.transform, new Vector3(3.5f, -2.2f, 0), Art + "3/button.png", new Vector2(1, 1), s);
        // The arm hangs above the screen; held in the pot its trigger keeps the agitator on.
        s.arm = Drag("arm", s.transform, new Vector3(0, 5.5f, -1), Art + "3/arm.png", new Vector2(0.8f, 3));
        // Moving the collider 0.5 down shifts it from the arm's centre toward its lower end, where
        // the ball hangs.
        s.arm.GetComponent<BoxCollider2D>().offset = new Vector2(0, -0.5f);
        // Entering the pot calls OnAgitatorOn() with no argument, and leaving it calls
        // OnAgitatorOff().
        Trigger(s.arm, s, "OnAgitatorOn", null).onTriggerExit.AddPersistentCall(s, "OnAgitatorOff");
        // The ball hangs 1.8 below the arm, and its spinning stays off until the step enables it.
        s.ball = Scenes.Sprite("ball", s.arm.transform, new Vector3(0, -1.8f, -0.1f), Art + "3/ball.png", Vector2.zero, typeof(RotationAction));
        s.ball.GetComponent<RotationAction>().enabled = false;
        var bar = Scenes.Make("proccessBar", s.transform, new Vector3(-3.5f, 3, 0), typeof(ProccessBar));
        s.proccessBar = bar.GetComponent<ProccessBar>();
        // The three stars are 0.6 apart, at x 0, 0.6 and 1.2 relative to the bar.
        s.proccessBar.Stars = Enumerable.Range(0, 3).Select(i => Scenes.Sprite("star" + i, bar.transform, new Vector3(i * 0.6f, 0, 0), "common/star.png", Vector2.zero)).ToArray();
    }

    static void BuildStep4(Transform root)
    {
        var s = Scenes.Step<CR.Step4>(root, "Step4");
        var ui = Scenes.StepCanvas(s.transform);
        // The 800-pixel view holds four 180-pixel cells with 20-pixel gaps (4*180 + 3*20 = 780)
        // before it has to scroll.
        var view = Scenes.Ui("ScrollView", ui, Vector2.zero, new Vector2(800, 220), typeof(ScrollRect));
        var content = Scenes.Make("Content", view.transform, Vector3.zero, typeof(GridLayoutGroup));
        content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(180, 180);
        content.GetComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        view.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        // Vertical scrolling is off, so the mold list scrolls only sideways.
        view.GetComponent<ScrollRect>().vertical = false;
        s.scrollRect = view.transform;
        s.itemsParent = content.transform;
        // The mold item is a Toggle template; it is kept inactive like the belt items.
        var item = Scenes.Make("MoldItem", ui, Vector3.zero, typeof(Toggle));
        var back = Scenes.Ui("Background", item.transform, Vector2.zero, new Vector2(180, 180));
        // The Checkmark sits at (60, -60) from the Background's centre and starts hidden.
        Scenes.Ui("Checkmark", back.transform, new Vector2(60, -60), new Vector2(50, 50)).SetActive(false);
        Scenes.Ui("Icon", item.transform, Vector2.zero, new Vector2(160, 160), typeof(DynamicAsset));
        item.SetActive(false);
        s.scrollItem = item.transform;
    }

    static void BuildStep5(Transform root)
    {
        var s = Scenes.Step<CR.Step5>(root, "Step5");
        s.bowl = Scenes.Sprite("bowl", s.transform, new Vector3(0, -1, 0), null, Vector2.zero);
        // The four cells have colliders so the falling stream can trigger on them, but they start
        // with their renderers off.
        s.waterInBowl = Cells(s.bowl.transform, true, false);
        // The pipe starts at (-7, 2.5) with dragging and its collider off.
        s.waterPiple = Drag("pipe", s.transform, new Vector3(-7, 2.5f, -1), null, new Vector2(1.2f, 1));
        // The stream is a child of the pipe, 1.2 below it, with a 0.3 by 0.3 size, so it moves
        // with the pipe.
        var fall = Scenes.Sprite("waterfail", s.waterPiple.transform, new Vector3(0, -1.2f, 0), null, new Vector2(0.3f, 0.3f), typeof(TextureSwitch));
        fall.GetComponent<SpriteRenderer>().enabled = false;
        // TextureSwitch gets three path slots here, with a switch interval of 3, and starts by
        // itself.
        fall.GetComponent<TextureSwitch>().path = new string[3];
        fall.GetComponent<TextureSwitch>().switchInterval = 3;
        fall.GetComponent<TextureSwitch>().isAutoStart = true;
        // Entering and leaving a trigger both pass the stream itself to the step, as
        // OnWaterFall(fall) and OnWaterFallOff(fall).
        Trigger(fall, s, "OnWaterFall", fall).onTriggerExit.AddPersistentCall(s, "OnWaterFallOff", fall);
    }

    static void BuildStep6(Transform root)
    {
        var s = Scenes.Step<CR.Step6>(root, "Step6");
        var ui = Scenes.StepCanvas(s.transform);
        // The ring belt uses 100-pixel cells 20 apart for 8 items, so the row is 8*120 = 960
        // pixels wide.
        s.sugarBelt = Belt(ui, "RingBelt", 100, 20, 8, out s.itemsParent);
        // Ring items have no Back or Front layers, only the Icon, at 90 pixels.
        s.scrollItem = BeltItem(ui, "RingItem", 90, false);
        s.stoveBelt = Scenes.Sprite("stoveBelt", s.transform, new Vector3(7.68f, -2.8f, 0), Art + "6/belt.png", Vector2.zero).transform;
        s.bowl = Scenes.Sprite("bowl", s.transform, new Vector3(0, -1, 0), null, Vector2.zero);
        // Here the cells are shown from the start, with colliders for the dragged ring to hit.
        s.waterInBowl = Cells(s.bowl.transform, true, true);
        // The rings on the cells start hidden; a ring's renderer being on marks a cell that has
        // already been filled.
        s.rings = Rings(s.waterInBowl, false);
        s.ring = Drag("ring", s.transform, new Vector3(0.5f, 0.5f, -1), null, new Vector2(0.6f, 0.6f));
        // A ring entering a cell calls OnRingInsert(ring) with the dragged ring itself.
        Trigger(s.ring, s, "OnRingInsert", s.ring);
        Scenes.Sprite("Icon", s.ring.transform, Vector3.zero, null, Vector2.zero);
        s.ring.SetActive(false);
    }

    static void BuildStep7(Transform root)
    {
        var s = Scenes.Step<CR.Step7>(root, "Step7");
        // The machine sits at z 0.5, behind the mold and everything in front of it.
        Scenes.Sprite("machine", s.transform, new Vector3(0, 0.8f, 0.5f), "icecream_cut/18/machine.png", Vector2.zero);
        s.mold = Scenes.Sprite("mold", s.transform, new Vector3(0, 0.8f, 0), null, Vector2.zero);
        // In this step the cells and rings are only for display: no colliders are passed, and both
        // are shown.
        s.waterInBowl = Cells(s.mold.transform, false, true);
        s.rings = Rings(s.waterInBowl, true);
        s.freeze = Scenes.Sprite("freeze", s.mold.transform, new Vector3(0, 0, -0.3f), "icecream_cut/18/freeze.png", Vector2.zero);
        s.freeze.SetActive(false);
        // The door and the start button can be tapped only after the step enables them.
        s.machineDoor = Touch("MachineDoor", s.transform, new Vector3(3.5f, 0.8f, -1), "icecream_cut/18/door.png", new Vector2(2, 2), s, false);
        s.machineBtn = Touch("MachineStartBtn", s.transform, new Vector3(3.5f, -2, -1), "icecream_cut/18/on1.png", new Vector2(1, 1), s, false);
        s.statesOk = Scenes.Sprite("statesOk", s.transform, new Vector3(-3.5f, 2.5f, 0), "icecream_cut/18/ok.png", Vector2.zero);
        s.statesOk.SetActive(false);
        // The progress Slider sits on the step's canvas, 330 pixels below the centre.
        s.progress = Scenes.Make("progress", Scenes.StepCanvas(s.transform), new Vector3(0, -330, 0), typeof(Slider));
    }

    static void BuildStep8(Transform root)
    {
        var s = Scenes.Step<CR.Step8>(root, "Step8");
        s.mold = Scenes.Sprite("mold", s.transform, new Vector3(0, -2.6f, 0), null, Vector2.zero);
        // The lower mold shows the four finished candies with their rings.
        s.waterInMold = Cells(s.mold.transform, false, true);
        s.rings = Rings(s.waterInMold, true);
        s.mold2 = Scenes.Make("mold2", s.transform, Vector3.zero);
        // mold2 repeats the cells at the same cellX positions as tappable sprites named 1 to 4,
        // with touch off, and each gets its own ring.
        s.waterInMold2 = Enumerable.Range(0, 4).Select(i => Touch((i + 1).ToString(), s.mold2.transform, new Vector3(cellX[i], 0, 0), null, new Vector2(1.2f, 1), s, false)).ToArray();
        s.rings2 = Rings(s.waterInMold2, true);
        // The whole tappable copy starts inactive.
        s.mold2.SetActive(false);
    }

    static void BuildStepEat(Transform root)
    {
        var s = Scenes.Step<CR.StepEat>(root, "StepEat");
        // The candy's touch starts off, and the ring is drawn 0.8 above it and in front of it.
        s.candy = Touch("candy", s.transform, Vector3.zero, null, new Vector2(2, 2), s, false);
        s.ring = Scenes.Sprite("ring", s.transform, new Vector3(0, 0.8f, -0.1f), null, Vector2.zero);
        var ui = Scenes.StepCanvas(s.transform);
        // EatAgain calls OnClickEatAgain and, like TapEat, starts hidden.
        s.eatAgain = (RectTransform)Button("EatAgain", ui, new Vector2(-432, -304), new Vector2(140, 140), s, "OnClickEatAgain").transform;
        s.eatAgain.gameObject.SetActive(false);
        s.tapEat = (RectTransform)Scenes.Ui("TapEat", ui, new Vector2(0, 250), new Vector2(300, 100)).transform;
        s.tapEat.gameObject.SetActive(false);
    }
}

using System;
using UnityEngine;
using UnityEngine.UI;
using G = GummyCandies;

/// <summary>
/// "GummyCandies": the factory root with Step1 to Step14 as siblings, each with the objects,
/// pictures, colliders and handlers its script uses. Step3 hands the bag to Step4 for the cut and
/// gets it back; Step5, Step7 and Step12 pick from rows of items on a canvas of their own; the
/// candies Step12 pours stay in belt/pot, which Step13 weighs and Step14 copies into the bag.
/// </summary>
public static class GummyCandiesScene
{
    const string Art = "3gummy_candies_cut/";

    public static void Build()
    {
        Transform root = Scenes.Factory("GummyCandies", typeof(G.GummyCandies), MenuUI.Ingredient.water400ml,
            MenuUI.Ingredient.gelatine50g, MenuUI.Ingredient.jello200g, MenuUI.Ingredient.candy_molds,
            MenuUI.Ingredient.sugar200g).transform;
        Step1(root);
        Step2(root);
        Step3(root);
        Step4(root);
        Step5(root);
        Step6(root);
        Step7(root);
        Step8(root);
        Step9(root);
        Step10(root);
        Step11(root);
        GameObject candies = Step12(root);
        Step13(root);
        // The poured candies are copies of the shovel's candy; in Step14's bag a tap on one eats it.
        Tap(candies, Step14(root), "OnClickSingle");
    }

    /// <summary>A picture from the gummy art; with a size it is touchable through a box collider.</summary>
    static GameObject Pic(string name, Transform parent, float x, float y, string url, float w = 0, float h = 0, params Type[] components) =>
        Scenes.Sprite(name, parent, new Vector3(x, y, 0), url == null ? null : Art + url, new Vector2(w, h), components);

    /// <summary>An invisible touch or trigger area: a box collider of the given size.</summary>
    static GameObject Area(string name, Transform parent, float x, float y, float w, float h, params Type[] components)
    {
        GameObject go = Scenes.Make(name, parent, new Vector3(x, y, 0), components);
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    static GameObject Clear(GameObject go)
    {
        go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        go.GetComponent<SpriteRenderer>().enabled = false;
        return go;
    }

    static void Off<T>(GameObject go) where T : Behaviour => go.GetComponent<T>().enabled = false;

    /// <summary>A body the pointer moves, so its colliders meet the step's triggers.</summary>
    static void Body(GameObject go) => go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

    static void Tap(GameObject go, StepBase step, string method) =>
        go.GetComponent<SpriteTouch>().onClick.AddPersistentCall(step, method, go);

    /// <summary>Makes go's collider a trigger whose ColliderEvent calls step's method with go on entering.</summary>
    static ColliderEvent Sensor(GameObject go, StepBase step, string method)
    {
        go.GetComponent<Collider2D>().isTrigger = true;
        var ev = go.AddComponent<ColliderEvent>();
        if (method != null) ev.onTriggerEnter.AddPersistentCall(step, method, go);
        return ev;
    }

    static void Particles(string name, Transform parent, float x, float y) =>
        Scenes.Make(name, parent, new Vector3(x, y, 0), typeof(Particle2DSystem)).GetComponent<Particle2DSystem>().playOnAwake = false;

    static GameObject AtLeft(GameObject go)
    {
        var rect = (RectTransform)go.transform;
        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0, 0.5f);
        return go;
    }

    /// <summary>
    /// Step5's and Step12's belt: it starts at the screen's left edge with its ItemBox one screen to
    /// the right, and BeltMoveIn slides it one screen left, which centres the items.
    /// </summary>
    static Transform Belt(RectTransform ui, float y, float cell, int count)
    {
        GameObject belt = AtLeft(Scenes.Ui("Belt", ui, new Vector2(0, y), new Vector2(2.5f * Screen.width, cell + 20)));
        GameObject items = AtLeft(Scenes.Make("ItemBox", belt.transform, new Vector3(1.5f * Screen.width - cell * count / 2, 0, 0), typeof(GridLayoutGroup)));
        items.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cell, cell);
        return items.transform;
    }

    /// <summary>The hidden item ShowItems copies onto the belt: a button showing Box/Icon.</summary>
    static Transform BeltItem(RectTransform ui, float cell)
    {
        GameObject item = Scenes.Ui("Item", ui, Vector2.zero, Vector2.zero, typeof(Button));
        GameObject box = Scenes.Make("Box", item.transform, Vector3.zero, typeof(RectTransform));
        Scenes.Ui("Icon", box.transform, Vector2.zero, new Vector2(cell - 10, cell - 10), typeof(DynamicAsset));
        item.SetActive(false);
        return item.transform;
    }

    // Four ingredients circle the cake; the first to stop shows the play button.
    static void Step1(Transform root)
    {
        var step = Scenes.Step<G.Step1>(root, "Step1");
        step.cake = Pic("cake", step.transform, 0, 0, "1/cake.png");
        step.ingredients = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = Pic(i.ToString(), step.transform, 7, 0, "1/ingredient" + i + ".png", 0, 0, typeof(CircleAngularAction));
            var circle = go.GetComponent<CircleAngularAction>();
            circle.enabled = false;
            // Each stops a quarter turn further round than the one before, so they end spread out.
            circle.stopAngle = 2 * Mathf.PI + i * Mathf.PI / 2;
            step.ingredients[i] = go;
        }
        step.playBtn = Scenes.Ui("PlayBtn", Scenes.StepCanvas(step.transform), new Vector2(0, -290), new Vector2(200, 100), typeof(Button));
        step.playBtn.GetComponent<Button>().onClick.AddPersistentCall(step, "OnPlayBtn");
        step.playBtn.SetActive(false);
    }

    // The tap, dragged onto the pot, pours the water.
    static void Step2(Transform root)
    {
        var step = Scenes.Step<G.Step2>(root, "Step2");
        Transform t = step.transform;
        Pic("pot", t, 0, -1.5f, "2/pot.png", 3, 2).GetComponent<Collider2D>().isTrigger = true;
        step.waterInPot = Clear(Pic("waterInPot", t, 0, -1.5f, "2/water_in_pot.png"));
        step.waterLiquid = Hidden(Pic("waterLiquid", t, 0, 1.2f, "2/water_liquid.png"));
        step.tap = Pic("tap", t, 3, 2.2f, "2/tap.png", 1, 1, typeof(SpriteDrag));
        Off<SpriteDrag>(step.tap);
        Body(step.tap);
        Sensor(step.tap, step, "OnStartWater");
        GameObject anim = Pic("tapAnim", step.tap.transform, 0, -1.5f, null, 0, 0, typeof(TextureSwitch));
        step.tapAnim = anim.GetComponent<TextureSwitch>();
        step.tapAnim.path = new[] { Art + "2/water0.png", Art + "2/water1.png" };
        step.tapAnim.switchInterval = 3;
        anim.SetActive(false);
    }

    // The gelatine bag: the first tap sends it to Step4 to be cut, the next pours it.
    static void Step3(Transform root)
    {
        var step = Scenes.Step<G.Step3>(root, "Step3");
        step.gelatineInPot = Clear(Pic("gelatineInPot", step.transform, 0, -1.5f, "3/gelatine_in_pot.png"));
        step.bag = Pic("bag", step.transform, 6, 0.5f, "3/gelatine0.png", 1.2f, 1.6f, typeof(SpriteTouch), typeof(SpriteDrag));
        Off<SpriteTouch>(step.bag);
        Off<SpriteDrag>(step.bag);
        Tap(step.bag, step, "OnSpriteClick");
        Particles("Cottongelatine", step.bag.transform, -0.5f, -0.9f);
    }

    // A press and release on the strip along the cut line cuts the bag open.
    static void Step4(Transform root)
    {
        var step = Scenes.Step<G.Step4>(root, "Step4");
        step.bag = Pic("bag", step.transform, 0, -0.3f, "3/gelatine0.png");
        GameObject strip = Scenes.Make("collider", step.bag.transform, Vector3.zero, typeof(PolygonCollider2D), typeof(SpriteTouch));
        strip.GetComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, 0.9f), new Vector2(-1, 1.5f), new Vector2(1, 1.5f), new Vector2(1, 0.9f) };
        Off<PolygonCollider2D>(strip);
        Off<SpriteTouch>(strip);
        var touch = strip.GetComponent<SpriteTouch>();
        touch.onDown.AddPersistentCall(step, "OnSpriteClickDown", strip);
        touch.onUp.AddPersistentCall(step, "OnSpriteClickUp", strip);
        step.line = Pic("line", step.transform, 0, 0.9f, "3/line.png");
        step.bagSlice = Pic("bagSlice", step.transform, 0, 1.2f, "3/gelatine_slice.png");
    }

    // Three jello boxes on the belt; the chosen one flies out and a tap pours it.
    static void Step5(Transform root)
    {
        var step = Scenes.Step<G.Step5>(root, "Step5");
        RectTransform ui = Scenes.StepCanvas(step.transform);
        step.itemsParent = Belt(ui, 200, 200, 3);
        step.sugarBelt = step.itemsParent.parent;
        step.scrollItem = BeltItem(ui, 200);
        step.sugarInPot = Hidden(Pic("sugarInPot", step.transform, 0, -1.5f, null));
        step.box = Pic("box", step.transform, 0, 0, null, 1.2f, 1.2f, typeof(SpriteTouch));
        Pic("Icon", step.box.transform, 0, 0, null);
        Tap(step.box, step, "OnClickSingle");
        step.box.SetActive(false);
    }

    // The mixer arm: while its ball is in the pot, the mixture is stirred.
    static void Step6(Transform root)
    {
        var step = Scenes.Step<G.Step6>(root, "Step6");
        Transform t = step.transform;
        Pic("pot", t, 0, -1.3f, "2/pot.png", 3, 2.4f).GetComponent<Collider2D>().isTrigger = true;
        step.ingredients = Scenes.Make("ingredients", t, new Vector3(0, -1.3f, 0));
        Pic("water", step.ingredients.transform, 0, 0, "2/water_in_pot.png");
        Pic("gelatine", step.ingredients.transform, 0, 0, "3/gelatine_in_pot.png");
        step.jello = Pic("jello", step.ingredients.transform, 0, 0, null);
        step.mixture = Pic("mixture", t, 0, -1.3f, null);
        step.mixture.SetActive(false);
        step.arm = Pic("arm", t, 0, 6, "5/arm.png", 0.8f, 2.4f, typeof(SpriteDrag));
        Off<SpriteDrag>(step.arm);
        Body(step.arm);
        step.ball = Pic("ball", step.arm.transform, 0, -1, "5/ball.png", 0, 0, typeof(RotationAction));
        Off<RotationAction>(step.ball);
        step.ball.AddComponent<CircleCollider2D>().radius = 0.3f;
        ColliderEvent ev = Sensor(step.ball, step, null);
        ev.onTriggerEnter.AddPersistentCall(step, "OnAgitatorOn");
        ev.onTriggerExit.AddPersistentCall(step, "OnAgitatorOff");
        step.proccessBar = Scenes.Make("ProccessBar", t, new Vector3(0, 3.2f, 0), typeof(ProccessBar)).GetComponent<ProccessBar>();
        step.proccessBar.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            step.proccessBar.Stars[i] = Pic("star" + i, step.proccessBar.transform, i * 0.6f - 0.6f, 0, "5/star.png");
        }
    }

    // Four moulds as toggles in a scroll view; the chosen one is ticked.
    static void Step7(Transform root)
    {
        var step = Scenes.Step<G.Step7>(root, "Step7");
        RectTransform ui = Scenes.StepCanvas(step.transform);
        step.scrollRect = Scenes.Ui("ScrollRect", ui, new Vector2(0, -20), new Vector2(800, 220)).transform;
        step.itemsParent = AtLeft(Scenes.Make("Content", step.scrollRect, Vector3.zero, typeof(GridLayoutGroup))).transform;
        var grid = step.itemsParent.GetComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(180, 180);
        grid.spacing = new Vector2(20, 0);
        GameObject item = Scenes.Ui("Item", ui, Vector2.zero, Vector2.zero, typeof(Toggle));
        Scenes.Ui("Icon", item.transform, Vector2.zero, new Vector2(160, 160), typeof(DynamicAsset));
        GameObject background = Scenes.Make("Background", item.transform, Vector3.zero, typeof(RectTransform));
        Scenes.Ui("Checkmark", background.transform, new Vector2(60, -60), new Vector2(50, 50)).SetActive(false);
        item.SetActive(false);
        step.scrollItem = item.transform;
    }

    // The pipe, dragged over each cavity of the mould, fills it.
    static void Step8(Transform root)
    {
        var step = Scenes.Step<G.Step8>(root, "Step8");
        step.bowl = Pic("bowl", step.transform, 0, -0.8f, null);
        step.waterInBowl = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            step.waterInBowl[i] = Hidden(Pic("WaterInBowl" + (i + 1), step.bowl.transform, 0, 0, null, 0.8f, 0.8f));
            step.waterInBowl[i].GetComponent<Collider2D>().isTrigger = true;
        }
        step.waterPiple = Pic("waterPiple", step.transform, 6, 2.6f, "7/pipe.png", 0.8f, 0.8f, typeof(SpriteDrag));
        step.waterPiple.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Off<SpriteDrag>(step.waterPiple);
        Body(step.waterPiple);
        // The stream, drawn under the pipe, meets a cavity with its tip at the pipe's centre.
        GameObject stream = Hidden(Pic("waterfail", step.waterPiple.transform, 0, 0, null, 0.3f, 0.3f, typeof(TextureSwitch)));
        var frames = stream.GetComponent<TextureSwitch>();
        frames.path = new string[4];
        frames.switchInterval = 3;
        frames.isAutoStart = true;
        Sensor(stream, step, "OnWaterFall");
    }

    // The freezer: close the door, start it, and stop it while the bar is in the green.
    static void Step9(Transform root)
    {
        var step = Scenes.Step<G.Step9>(root, "Step9");
        Transform t = step.transform;
        Pic("machine", t, 0, 0, "8/machine.png");
        step.mold = Pic("mold", t, 0, -0.6f, null);
        step.machineDoor = Scenes.Sprite("MachineDoor", t, new Vector3(-3.5f, 0, 0), "icecream_cut/18/door1.png", new Vector2(2.6f, 2.6f), typeof(SpriteTouch));
        Tap(step.machineDoor, step, "OnClickSingle");
        step.machineBtn = Scenes.Sprite("MachineStartBtn", t, new Vector3(2.8f, -1.5f, 0), "icecream_cut/18/on1.png", new Vector2(0.8f, 0.8f), typeof(SpriteTouch));
        Off<SpriteTouch>(step.machineBtn);
        Tap(step.machineBtn, step, "OnClickSingle");
        step.freeze = Pic("freeze", t, 0, 0, "8/freeze.png");
        step.freeze.SetActive(false);
        step.statesOk = Pic("statesOk", t, 2.8f, 0, "8/ok.png");
        step.statesOk.SetActive(false);
        step.progress = Scenes.Make("progress", Scenes.StepCanvas(t), new Vector3(0, 300, 0), typeof(Slider));
    }

    // The scoop pours sugar on the griddle, and a tap on the griddle shakes it.
    static void Step10(Transform root)
    {
        var step = Scenes.Step<G.Step10>(root, "Step10");
        step.griddle = Pic("Griddle", step.transform, -1.5f, -1, "9/griddle.png", 3, 1.6f, typeof(SpriteTouch), typeof(EllipseLinearAction));
        Off<EllipseLinearAction>(step.griddle);
        Tap(step.griddle, step, "OnClickSingle");
        Particles("GriddleSugar", step.griddle.transform, 0, 0.3f);
        step.flourInGriddle = Pic("flourInGriddle", step.griddle.transform, 0, 0.1f, "9/sugar.png");
        step.flourInGriddle.SetActive(false);
        step.flourInBowl = Pic("flourInBowl", step.transform, 2.5f, -1.5f, "9/sugar_in_bowl.png");
        step.flourInBowl.SetActive(false);
        step.scoop = Pic("Scoop", step.transform, 6, 1.5f, "9/scoop.png", 1.2f, 0.8f, typeof(SpriteDrag));
        Off<SpriteDrag>(step.scoop);
    }

    // Each candy is rubbed in sugar in turn, then set in its place.
    static void Step11(Transform root)
    {
        var step = Scenes.Step<G.Step11>(root, "Step11");
        step.candies = new GameObject[3];
        step.candiesPos = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            step.candies[i] = Pic("candy" + (i + 1), step.transform, -7, 0, null, 1, 1, typeof(SpriteDrag));
            Off<SpriteDrag>(step.candies[i]);
            step.candiesPos[i] = Scenes.Make("pos" + (i + 1), step.transform, new Vector3(i * 2.5f - 2.5f, -2.6f, 0)).transform;
        }
    }

    // Ten candy kinds on the belt: the shovel fills on one and pours into belt/pot. Returns the
    // shovel's candy, the one each pour copies.
    static GameObject Step12(Transform root)
    {
        var step = Scenes.Step<G.Step12>(root, "Step12");
        Transform t = step.transform;
        RectTransform ui = Scenes.StepCanvas(t);
        step.itemsParent = Belt(ui, 200, 90, 10);
        step.sugarBelt = step.itemsParent.parent;
        step.scrollItem = BeltItem(ui, 90);
        Area("collider", step.scrollItem.Find("Box"), 0, 0, 80, 80).GetComponent<Collider2D>().isTrigger = true;
        step.candies = new[] { Pic("candy1", t, 3.6f, -2.6f, null), Pic("candy2", t, 4.4f, -2.6f, null) };
        step.pourOutPos = Scenes.Make("pourOutPos", t, new Vector3(0, 1.2f, 0)).transform;
        // The bag on its stand: an open edge for the walls, pot_up in front, pot_bottom the floor.
        GameObject belt = Scenes.Make("belt", t, new Vector3(0, -1.3f, 0));
        step.box = Pic("pot", belt.transform, 0, 0, "11/pot.png");
        step.box.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-1, 0.9f), new Vector2(-1, -0.9f), new Vector2(1, -0.9f), new Vector2(1, 0.9f) };
        Pic("pot_up", step.box.transform, 0, 0, "11/pot_up.png");
        Area("pot_bottom", step.box.transform, 0, -0.9f, 2, 0.2f);
        step.shovel = Pic("shovel", t, 6, 0.5f, "11/shovel.png", 1.2f, 0.7f, typeof(SpriteDrag));
        step.shovel.GetComponent<SpriteRenderer>().sortingOrder = 5;
        Off<SpriteDrag>(step.shovel);
        Body(step.shovel);
        Sensor(Area("collider", step.shovel.transform, 0, 0, 0.5f, 0.5f), step, "OnShovelCollide");
        step.candiesInShovel = Hidden(Pic("candies", step.shovel.transform, 0, 0.05f, null, 0, 0, typeof(SpriteTouch)));
        step.candiesInShovel.GetComponent<SpriteRenderer>().sortingOrder = 6;
        Off<SpriteTouch>(step.candiesInShovel);
        return step.candiesInShovel;
    }

    // The bag is dragged onto the scale, whose needle shows how many candies it holds.
    static void Step13(Transform root)
    {
        var step = Scenes.Step<G.Step13>(root, "Step13");
        step.box = Pic("Box", step.transform, -7, 0.97f, "12/bag.png", 1.6f, 1.8f, typeof(SpriteDrag));
        Off<SpriteDrag>(step.box);
        Body(step.box);
        ColliderEvent ev = Sensor(Pic("scale", step.transform, 1.85f, 0.2f, "12/scale.png", 2, 1), step, "OnWeighingMeter");
        ev.onTriggerExit.AddPersistentCall(step, "OffWeighingMeter", ev.gameObject);
        step.weightCounter = Pic("weightCounter", step.transform, 1.85f, -1.2f, "12/needle.png");
    }

    // A tap on the strip along the line tears the bag open; then each candy is eaten by a tap.
    static G.Step14 Step14(Transform root)
    {
        var step = Scenes.Step<G.Step14>(root, "Step14");
        Transform t = step.transform;
        step.box = Pic("Box", t, 0, -0.6f, "12/bag.png");
        GameObject strip = Area("Collider", step.box.transform, 0, 1.3f, 2.4f, 0.5f, typeof(SpriteTouch));
        Off<SpriteTouch>(strip);
        strip.GetComponent<SpriteTouch>().onClick.AddPersistentCall(step, "OnClickSingle", step.box);
        step.line = Pic("line", t, 0, 0.7f, "3/line.png");
        step.boxLeft = Hidden(Pic("boxLeft", t, 0, -0.6f, "12/bag_left.png"));
        step.boxRight = Hidden(Pic("boxRight", t, 0, -0.6f, "12/bag_right.png"));
        RectTransform ui = Scenes.StepCanvas(t);
        step.tapEat = (RectTransform)Scenes.Ui("tapEat", ui, new Vector2(0, 250), new Vector2(300, 100)).transform;
        step.tapEat.gameObject.SetActive(false);
        GameObject again = Scenes.Ui("eatAgain", ui, new Vector2(-420, -300), new Vector2(140, 140), typeof(Button));
        again.GetComponent<Button>().onClick.AddPersistentCall(step, "OnClickEatAgain");
        again.SetActive(false);
        step.eatAgain = (RectTransform)again.transform;
        return step;
    }
}

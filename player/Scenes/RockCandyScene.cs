using UnityEngine;
using UnityEngine.UI;
using RC = RockCandy;

/// <summary>
/// "RockCandy": the root RockCandy with the shared Step1, then Step2 (sugar belt, box, lemon, water
/// tap), step3 (stove and stirring rod), Step4 (pipe into the bottle), Step5 (stick list and jar),
/// Step6 (arm and hourglass), Step8 (poking the crystals) and Step9 (eating). Belts and tools come in
/// from the right; each step's targets lie near the middle of the screen.
/// </summary>
public static class RockCandyScene
{
    public static void Build()
    {
        Transform root = Scenes.Factory("RockCandy", typeof(RC.RockCandy), MenuUI.Ingredient.sugar400g,
            MenuUI.Ingredient.lemon2drops, MenuUI.Ingredient.water400ml, MenuUI.Ingredient.stickx1).transform;
        Step1(root);
        Step2(root);
        Step3(root);
        Step4(root);
        Step5(root);
        Step6(root);
        Step8(root);
        Step9(root);
    }

    static GameObject Sprite(string name, Transform parent, float x, float y, float w = 0, float h = 0) =>
        Scenes.Sprite(name, parent, new Vector3(x, y, 0), null, new Vector2(w, h));

    static GameObject Drag(string name, Transform parent, float x, float y, float w, float h)
    {
        var go = Sprite(name, parent, x, y, w, h);
        go.AddComponent<SpriteDrag>();
        return go;
    }

    static BoxCollider2D Col(string name, Transform parent, float x, float y, float w, float h)
    {
        var col = Scenes.Make(name, parent, new Vector3(x, y, 0), typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
        col.size = new Vector2(w, h);
        return col;
    }

    /// <summary>A sprite whose taps reach the step's OnClickSingle(itself).</summary>
    static GameObject Touch(GameObject go, StepBase step) => Scenes.Touch(go, step, "OnClickSingle", go);

    static Transform Point(string name, Transform parent, float x, float y, float z = 0) =>
        Scenes.Make(name, parent, new Vector3(x, y, z)).transform;

    static TextureSwitch Frames(string name, Transform parent, float x, float y, int frames, bool auto)
    {
        var ts = Sprite(name, parent, x, y).AddComponent<TextureSwitch>();
        ts.path = new string[frames];
        ts.switchInterval = 5;
        ts.isAutoStart = auto;
        return ts;
    }

    static void Hide(GameObject go) => go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

    /// <summary>The shared root Step1: four ingredients circle in, then the play button goes on.</summary>
    static void Step1(Transform root)
    {
        var step = Scenes.Step<Step1>(root, "Step1");
        step.cake = Sprite("cake", step.transform, 0, 0.3f);
        step._ingredients = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            step._ingredients[i] = Sprite(i.ToString(), step.transform, 7, 0);
            step._ingredients[i].AddComponent<CircleAngularAction>().enabled = false;
        }
        step.playBtn = Scenes.Touch(Sprite("playBtn", step.transform, 0, -2.6f, 1.6f, 0.8f), step, "OnPlayBtn");
        step.playBtn.SetActive(false);
    }

    /// <summary>The sugar belt slides in at the top, the stove belt brings the pot under the box's
    /// pouring point, the plate with the lemon and then the tap come from the right.</summary>
    static void Step2(Transform root)
    {
        var step = Scenes.Step<RC.Step2>(root, "Step2");
        Transform s = step.transform, ui = Scenes.StepCanvas(s);

        var item = Scenes.Ui("scrollItem", ui, Vector2.zero, new Vector2(90, 90), typeof(Button));
        Scenes.Ui("Icon", Scenes.Make("Box", item.transform, Vector3.zero, typeof(RectTransform)).transform, Vector2.zero,
            new Vector2(80, 80), typeof(DynamicAsset));
        item.SetActive(false);
        step.scrollItem = item.transform;
        var belt = Scenes.Make("sugarBelt", ui, new Vector3(0, 190, 0), typeof(RectTransform));
        ((RectTransform)belt.transform).sizeDelta = Vector2.zero;
        step.sugarBelt = belt.transform;
        // The belt ends at x -15.36, which puts the left edge of the ten boxes at x -5.1.
        var grid = Scenes.Make("ItemBox", belt.transform, new Vector3(1026, 0, 0), typeof(GridLayoutGroup)).GetComponent<GridLayoutGroup>();
        grid.cellSize = new Vector2(90, 90);
        grid.spacing = new Vector2(10, 0);
        grid.padding = new RectOffset { left = 10, right = 10 };
        step.itemsParent = grid.transform;

        step.stoveBelt = Point("stoveBelt", s, 7.68f, -1.5f);
        Col("pot", step.stoveBelt, 0, 0, 2.4f, 1.6f);
        step.sugarInPot = Sprite("sugarInPot", step.stoveBelt, 0, -0.2f);
        step.sugarInPot.GetComponent<SpriteRenderer>().enabled = false;
        step.lemonInPot = Sprite("lemonInPot", step.stoveBelt, 0, 0);
        step.lemonInPot.GetComponent<SpriteRenderer>().enabled = false;
        step.waterInPot = Sprite("waterInPot", step.stoveBelt, 0, 0.2f);
        Hide(step.waterInPot);

        step.box = Touch(Sprite("box", s, 0, 0, 1.2f, 1.2f), step);
        Sprite("Icon", step.box.transform, 0, 0);
        step.box.SetActive(false);

        step.plate = Sprite("plate", s, 7, -3);
        step.lemon = Touch(Drag("lemon", step.plate.transform, 0, 0.3f, 0.9f, 0.9f), step);
        Sprite("drop", step.lemon.transform, 0, -0.4f).GetComponent<SpriteRenderer>().enabled = false;

        // Dragged onto the pot, the tap's trigger starts the water.
        step.tap = Drag("tap", s, 7, 2.7f, 1, 1.2f);
        step.tap.GetComponent<BoxCollider2D>().isTrigger = true;
        step.tap.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        step.tap.AddComponent<ColliderEvent>().onTriggerEnter.AddPersistentCall(step, "OnStartWater");
        step.tapAnim = Frames("tapAnim", s, 0, 1.2f, 2, false);
        step.tapAnim.path = new[] { "2rock_candy_cut/2/water0.png", "2rock_candy_cut/2/water1.png" };
        step.tapAnim.gameObject.SetActive(false);
    }

    /// <summary>The stove button lights the fire and brings the rod; the rod is stirred over col.</summary>
    static void Step3(Transform root)
    {
        var step = Scenes.Step<RC.step3>(root, "step3");
        Transform s = step.transform;
        Scenes.Touch(Sprite("button", Point("stove", s, 0, -2.2f), 2, 0, 0.7f, 0.7f), step, "OnClickStart");
        step.fire = Sprite("fire", s, 0, -1.9f);
        step.fire.SetActive(false);
        step.asset = Sprite("potWater", s, 0, -0.9f).GetComponent<DynamicAsset>();
        step.waterDrop = Frames("waterDrop", s, 0, -0.9f, 3, true);
        step.col = Col("col", s, 0, -0.6f, 2.4f, 1.2f);
        var rod = Drag("rod", s, 7, 1.6f, 0.5f, 2.4f);
        step.drag = rod.GetComponent<SpriteDrag>();
        step.ball = Sprite("ball", rod.transform, 0, 0).transform;
        step.pb = Scenes.Make("pb", s, new Vector3(0, 3.2f, 0), typeof(ProccessBar)).GetComponent<ProccessBar>();
        step.pb.Stars = new GameObject[3];
        for (int i = 0; i < 3; i++) step.pb.Stars[i] = Sprite("star" + i, step.pb.transform, i - 1, 0);
        step.pb.gameObject.SetActive(false);
    }

    /// <summary>The belt brings the bottle, then the pipe slides in above; the pipe dropped on the
    /// bottle's mouth (col) pours.</summary>
    static void Step4(Transform root)
    {
        var step = Scenes.Step<RC.Step4>(root, "Step4");
        Transform s = step.transform;
        step.belt = Point("belt", s, 7.5f, -1.4f);
        step.waterInBottle = Sprite("waterInBottle", step.belt, 0, 0);
        Hide(step.waterInBottle);
        step.col = Col("col", step.belt, 0, 0.6f, 1.6f, 1.4f);
        step.waterPipe = Drag("waterPipe", s, 8, 2.2f, 1.8f, 0.7f);
        step.waterInPipe = Sprite("waterInPipe", step.waterPipe.transform, 0, 0);
        step.waterPipePos = Point("waterPipePos", s, -0.8f, 1.6f);
        step.waterDrop = Frames("waterDrop", s, 0, 0.4f, 2, false);
        step.waterDrop.gameObject.SetActive(false);
    }

    /// <summary>The stick list rides the upper belt (list item i holds the button named i + 1 two
    /// levels down); the picked stick grows, goes to stickPos and is dragged into the jar (col).</summary>
    static void Step5(Transform root)
    {
        var step = Scenes.Step<RC.Step5>(root, "Step5");
        Transform s = step.transform;
        step.beltUp = Point("beltUp", s, 10.24f, 2.5f);
        step.sticks = Scenes.StepCanvas(step.beltUp).gameObject;
        step.sticks.name = "sticks";
        step.scrollBar = Scenes.Ui("scrollBar", step.sticks.transform, Vector2.zero, new Vector2(900, 150), typeof(ScrollRect))
            .GetComponent<ScrollRect>();
        var content = Scenes.Make("content", step.scrollBar.transform, Vector3.zero, typeof(RectTransform));
        step.scrollBar.content = (RectTransform)content.transform;
        for (int i = 0; i < 6; i++)
        {
            var frame = Scenes.Make("frame", Scenes.Make(i.ToString(), content.transform, new Vector3(-300 + 130 * i, 0, 0)).transform, Vector3.zero);
            Scenes.Ui((i + 1).ToString(), frame.transform, Vector2.zero, new Vector2(110, 110), typeof(Button), typeof(DynamicAsset))
                .GetComponent<DynamicAsset>().url = "2rock_candy_cut/5/stick/stick" + (i + 1) + ".png";
        }
        // The stick shows only once picked: it grows from nothing.
        var stick = Drag("stick", s, 0, 0.6f, 0.5f, 2.2f);
        stick.transform.localScale = Vector3.zero;
        stick.GetComponent<SpriteDrag>().enabled = false;
        step.stick = stick.transform;
        step.stickPos = Point("stickPos", s, -2.6f, -0.6f);
        step.beltDown = Point("beltDown", s, 7.5f, -1.6f);
        step.col = Col("col", step.beltDown, 0, 0.8f, 1.4f, 1.4f);
        Scenes.Clip(step.gameObject, "StickIn", 1, "OnPlayEnd");
    }

    /// <summary>The jar comes on the belt; the arm holding the stick is dragged until its tip
    /// (triggerPos, 1.8 below it) is in the jar's mouth (col).</summary>
    static void Step6(Transform root)
    {
        var step = Scenes.Step<RC.Step6>(root, "Step6");
        Transform s = step.transform;
        step.belt = Point("belt", s, 7.5f, -1.4f);
        step.sugarInBottle = Sprite("sugarInBottle", step.belt, 0, 0);
        step.rockCandy = Sprite("rockCandy", step.belt, 0, 0);
        Hide(step.rockCandy);
        step.col = Col("col", step.belt, 0, 0.7f, 1.4f, 1);
        step.ps = Scenes.Make("ps", step.belt, new Vector3(0, 0.7f, 0), typeof(Particle2DSystem)).GetComponent<Particle2DSystem>();
        step.ps.playOnAwake = false;
        var arm = Drag("arm", s, -3.2f, 2, 1.4f, 0.6f);
        arm.GetComponent<SpriteDrag>().enabled = false;
        step.arm = arm.transform;
        step.stick = Sprite("stick", step.arm, 0, -1);
        step.triggerPos = Point("triggerPos", step.arm, 0, -1.8f);
        step.armPos = Point("armPos", s, 0, 1.1f);
        step.hourGlass = Sprite("hourGlass", s, 7, 2.2f).AddComponent<HourGlass>();
        step.hourGlass.gameObject.SetActive(false);
        step.hourGlassPos = Point("hourGlassPos", s, 3.2f, 1.6f);
    }

    /// <summary>The poker slides in beside the jar; each drag of it onto the crystals (col) plays
    /// Poke0, whose end event is OnPokeOver.</summary>
    static void Step8(Transform root)
    {
        var step = Scenes.Step<RC.Step8>(root, "Step8");
        Transform s = step.transform;
        step.sugarInBottle = Sprite("sugarInBottle", s, 0, -1.4f);
        step.rockCandy = Sprite("rockCandy", s, 0, -1.2f);
        Hide(step.rockCandy);
        step.crystal = Sprite("crystal", s, 0, -1.2f);
        Hide(step.crystal);
        step.crystalUp = Sprite("crystalUp", s, 0, -1.2f);
        step.stick = Sprite("stick", s, 0, -0.4f);
        step.cut = Sprite("cut", s, 0, -1.2f).transform;
        step.cut.gameObject.SetActive(false);
        step.col = Col("col", s, 0, -1.2f, 1.6f, 1.8f);
        step.drag = Drag("poker", s, 7, 1.6f, 0.5f, 2).GetComponent<SpriteDrag>();
        step.pokePos = Point("pokePos", s, 3, 0.5f, -1);
        step.stickPos = Point("stickPos", s, 0, 0.4f);
        step.anim = Scenes.Clip(step.gameObject, "Poke0", 0.5f, "OnPokeOver");
    }

    /// <summary>The candy is a filled image with a collider; EatAgain and TapToEat start shrunk.</summary>
    static void Step9(Transform root)
    {
        var step = Scenes.Step<RC.Step9>(root, "Step9");
        Transform s = step.transform, ui = Scenes.StepCanvas(s);
        step.rockCandy = Scenes.Ui("rockCandy", ui, Vector2.zero, new Vector2(200, 300), typeof(DynamicAsset), typeof(BoxCollider2D));
        step.rockCandy.GetComponent<Image>().type = Image.Type.Filled;
        step.rockCandy.GetComponent<BoxCollider2D>().size = new Vector2(200, 300);
        step.EatAgain = Scenes.Ui("EatAgain", ui, new Vector2(-330, -250), new Vector2(120, 120), typeof(Button)).GetComponent<Button>();
        step.EatAgain.onClick.AddPersistentCall(step, "OnEatAgain");
        step.EatAgain.transform.localScale = Vector3.zero;
        step.EatAgain.gameObject.SetActive(false);
        step.TapToEat = Scenes.Ui("TapToEat", ui, new Vector2(0, -230), new Vector2(200, 80), typeof(Button)).GetComponent<Button>();
        step.TapToEat.transform.localScale = Vector3.zero;
        step.stick = Sprite("stick", s, 0, -1.8f);
        step.cut = Sprite("cut", s, 0, 0.5f).transform;
        step.cut.localScale = Vector3.zero;
    }
}

/*
 * Builds the ChocolateBar scene hierarchy in code: Build makes the factory root, then creates each
 * step under it and fills the step's fields. Steps of the same shape share the generic builders
 * Bag and Mixing. Because T is only known as StepBase, each call passes a lambda that copies the
 * made objects into that step type's own fields. Machine builds the pot, arm, ball, mixture and
 * bar for Mixing and for Step23, adding the button, fire and ingredients only for Steps 6 and 9.
 * Tappable and Draggable leave input and collider off, so every step decides when its sprites
 * become interactive.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CB = ChocolateBar;

/// <summary>
/// "ChocolateBar": the chocolate bar factory. The root carries the ChocolateBar game object; its steps
/// Step1, Step3-7, Step9-11, Step19-23, Step25 and StepEat are siblings, only Step1 active. Sprites the
/// player taps carry a SpriteTouch wired to the step, sprites the player drags a SpriteDrag; both stay
/// off until the step turns them on. A step's buttons live in its own Canvas "UI".
/// </summary>
public static class ChocolateBarScene
{
    /// <summary>
    /// Prefix for picture paths, also used by StepEat for the Resources path of the piece textures.
    /// </summary>
    const string Art = "4chocolate_bar_cut/";

    public static void Build()
    {
        // Every step below is created under this root transform.
        Transform root = Scenes.Factory("ChocolateBar", typeof(CB.ChocolateBar),
            MenuUI.Ingredient.peanut1kg, MenuUI.Ingredient.sugar400g, MenuUI.Ingredient.milk300ml,
            MenuUI.Ingredient.glucose_syrup400ml, MenuUI.Ingredient.cream_cheese300g,
            MenuUI.Ingredient.peanut_butter300g, MenuUI.Ingredient.chocolate500g).transform;
        Step1(root);
        // Steps 3, 7 and 11 differ only in their picture set; the bag's particle child is named
        // "Cottongelatine" in each.
        Bag<CB.Step3>(root, 3, "3-4/peanuts", "Cottongelatine", (s, bag, pot, plate) => { s.bag = bag; s.peanutInPot = pot; s.peanutInPlate = plate; });
        // Step 4 is not 6 or 9, so Machine gives it no button or fire, and the lambda copies only
        // the four shared parts.
        Mixing<CB.Step4>(root, 4, (s, m) => { s.arm = m.arm; s.ball = m.ball; s.mixture = m.mixture; s.proccessBar = m.bar; });
        Step5(root);
        Mixing<CB.Step6>(root, 6, (s, m) => { s.arm = m.arm; s.ball = m.ball; s.mixture = m.mixture; s.proccessBar = m.bar; s.machineButton = m.button; s.fire = m.fire; });
        Bag<CB.Step7>(root, 7, "5-9/peanuts", "Cottongelatine", (s, bag, pot, plate) => { s.bag = bag; s.peanutInPot = pot; s.peanutInPlate = plate; });
        // Step 9 is the only mixer that also gets the three ingredient sprites in the pot.
        Mixing<CB.Step9>(root, 9, (s, m) => { s.arm = m.arm; s.ball = m.ball; s.mixture = m.mixture; s.proccessBar = m.bar; s.machineButton = m.button; s.fire = m.fire; s.ingredients = m.ingredients; });
        Step10(root);
        Bag<CB.Step11>(root, 11, "10-19/peanuts", "Cottongelatine", (s, bag, pot, plate) => { s.bag = bag; s.peanutInPot = pot; s.peanutInPlate = plate; });
        // Step 19 uses the peanut-butter pictures, and its pour particle is named "PourMixture".
        Bag<CB.Step19>(root, 19, "10-19/peanut_butter", "PourMixture", (s, bag, pot, plate) => { s.bag = bag; s.peanutInPot = pot; s.peanutInPlate = plate; });
        Mixing<CB.Step20>(root, 20, (s, m) => { s.arm = m.arm; s.ball = m.ball; s.mixture = m.mixture; s.proccessBar = m.bar; });
        Step21(root);
        Step22(root);
        Step23(root);
        Step25(root);
        StepEat(root);
    }

    /// <summary>A sprite the player taps: its SpriteTouch calls method(sprite) on the step.</summary>
    static GameObject Tappable(GameObject go, StepBase step, string method)
    {
        // The chained assignment first turns the collider off and then gives the SpriteTouch the
        // same false value. The sprite must already have a Collider2D, or the GetComponent result
        // is null and the access throws.
        Scenes.Touch(go, step, method, go).GetComponent<SpriteTouch>().enabled = go.GetComponent<Collider2D>().enabled = false;
        return go;
    }

    static GameObject Draggable(GameObject go)
    {
        // SpriteDrag is added and both it and the existing collider start off; the same collider
        // requirement applies as for Tappable.
        go.AddComponent<SpriteDrag>().enabled = go.GetComponent<Collider2D>().enabled = false;
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // Returning the object lets the call wrap a Scenes call inline.
        go.SetActive(false);
        return go;
    }

    static void Step1(Transform root)
    {
        var s = Scenes.Step<CB.Step1>(root, "Step1");
        s.cake = Scenes.Sprite("cake", s.transform, Vector3.zero, Art + "1/cake.png", Vector2.zero);
        // Each arrives at (2.5, 0) a second after the one before and turns a quarter turn a second;
        // these stop angles halt all four together, a quarter turn apart.
        s.ingredients = Enumerable.Range(0, 4).Select(i =>
        {
            // The four ingredients start at x 7 with y 2, 1, 0 and -1.
            var go = Scenes.Sprite(i.ToString(), s.transform, new Vector3(7, 2 - i, 0), Art + "1/ingredient" + i + ".png", Vector2.zero, typeof(CircleAngularAction));
            var orbit = go.GetComponent<CircleAngularAction>();
            orbit.enabled = false;
            // For i = 0 the stop angle is 2.25π, and for i = 3 it is 0.75π; each is π/2 less than
            // the one before.
            orbit.stopAngle = (4.5f - i) * Mathf.PI / 2;
            return go;
        }).ToArray();
        // The play button sits 280 pixels below the canvas centre and calls OnPlayBtn.
        var play = Scenes.Ui("playBtn", Scenes.StepCanvas(s.transform), new Vector2(0, -280), new Vector2(200, 100), typeof(Button));
        play.GetComponent<Button>().onClick.AddPersistentCall(s, "OnPlayBtn");
        s.playBtn = Hidden(play);
    }

    /// <summary>A bag that slides in and pours from the plate into the pot when tapped.</summary>
    static void Bag<T>(Transform root, int n, string picture, string pour, Action<T, GameObject, GameObject, GameObject> wire) where T : StepBase
    {
        T s = Scenes.Step<T>(root, "Step" + n);
        // The contents in the pot and on the plate use picture + "_pot.png" and picture +
        // "_plate.png" from the same picture set.
        var pot = Scenes.Sprite("peanutInPot", s.transform, new Vector3(-1.5f, -2, 0), Art + picture + "_pot.png", Vector2.zero);
        // Alpha 0 makes the pot contents fully transparent while leaving them active.
        pot.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        var plate = Scenes.Sprite("peanutInPlate", s.transform, new Vector3(2.5f, -2.5f, 0), Art + picture + "_plate.png", Vector2.zero);
        // The bag is both draggable and tappable, with both off; a tap calls OnSpriteClick(bag).
        var bag = Tappable(Draggable(Scenes.Sprite("bag", s.transform, new Vector3(7, 1, 0), Art + picture + "_bag.png", new Vector2(1.6f, 2))), s, "OnSpriteClick");
        // The pour particle sits at the bag's lower left and does not start by itself, because
        // playOnAwake is false.
        Scenes.Make(pour, bag.transform, new Vector3(-0.6f, -1, 0), typeof(Particle2DSystem)).GetComponent<Particle2DSystem>().playOnAwake = false;
        wire(s, bag, pot, plate);
    }

    /// <summary>
    /// Carries what Machine built to the wire lambdas. Parts not built for a given n stay null:
    /// button and fire exist only for 6 and 9, and ingredients only for 9.
    /// </summary>
    struct Mixer
    {
        public GameObject arm, ball, mixture, button, fire, ingredients;
        public ProccessBar bar;
    }

    /// <summary>
    /// The mixing machine: an arm coming down from the top, whose ball turns the agitator on while the
    /// player holds it in the pot (the pot's trigger calls OnAgitatorOn and OnAgitatorOff), the mixture
    /// in the pot, the progress bar, and for Steps 6 and 9 the start button and the fire.
    /// </summary>
    static void Mixing<T>(Transform root, int n, Action<T, Mixer> wire) where T : StepBase
    {
        T s = Scenes.Step<T>(root, "Step" + n);
        // The step is created first, so Machine can wire the pot's trigger events and the button
        // taps to it.
        wire(s, Machine(s, s.transform, n));
    }

    static Mixer Machine(StepBase s, Transform parent, int n)
    {
        var m = new Mixer();
        // The pot is 2.4 by 1.2 and has a ColliderEvent; its collider becomes the agitator's
        // trigger zone.
        var pot = Scenes.Sprite("pot", parent, new Vector3(0, -2, 0), Art + "common/pot.png", new Vector2(2.4f, 1.2f), typeof(ColliderEvent));
        pot.layer = 2; // Ignore Raycast: the trigger takes no taps
        pot.GetComponent<BoxCollider2D>().isTrigger = true;
        var agitator = pot.GetComponent<ColliderEvent>();
        // The pot has no Rigidbody2D; the ball's kinematic body, added below, is what lets the
        // ball's trigger and the pot's trigger report contacts.
        agitator.onTriggerEnter.AddPersistentCall(s, "OnAgitatorOn");
        agitator.onTriggerExit.AddPersistentCall(s, "OnAgitatorOff");
        // The mixture is drawn over the pot at the same point, 0.1 in front, and starts inactive.
        m.mixture = Hidden(Scenes.Sprite("mixture", parent, new Vector3(0, -2, -0.1f), null, Vector2.zero));
        // The arm starts at y 6.5, above the pot, with dragging and its collider off.
        m.arm = Draggable(Scenes.Sprite("arm", parent, new Vector3(0, 6.5f, 0), Art + "common/arm.png", new Vector2(0.8f, 3)));
        // The offset moves the arm's collider 1.5 down from its centre, toward the lower end that
        // holds the ball.
        m.arm.GetComponent<BoxCollider2D>().offset = new Vector2(0, -1.5f);
        // The ball hangs 3.5 below the arm and moves with it.
        m.ball = Scenes.Sprite("ball", m.arm.transform, new Vector3(0, -3.5f, 0), Art + "common/ball.png", Vector2.zero,
            typeof(RotationAction), typeof(CircleCollider2D), typeof(Rigidbody2D));
        // Like the pot, the ball is on layer 2, so taps are not caught by it.
        m.ball.layer = 2;
        m.ball.GetComponent<RotationAction>().enabled = false;
        m.ball.GetComponent<CircleCollider2D>().radius = 0.3f;
        m.ball.GetComponent<CircleCollider2D>().isTrigger = true;
        m.ball.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        // The bar is parented to the step, not to parent, so in Step23 it does not move with the
        // stove belt.
        m.bar = Scenes.Sprite("proccessBar", s.transform, new Vector3(3, 3.2f, 0), Art + "common/bar.png", Vector2.zero, typeof(ProccessBar)).GetComponent<ProccessBar>();
        // The stars sit at x -0.6, 0 and 0.6, just in front of the bar.
        m.bar.Stars = Enumerable.Range(0, 3).Select(i => Scenes.Sprite("Star" + i, m.bar.transform, new Vector3(0.6f * i - 0.6f, 0, -0.1f), Art + "common/star.png", Vector2.zero)).ToArray();
        if (n == 6 || n == 9)
        {
            // The start button, like the bar, belongs to the step rather than to parent; a tap
            // calls OnClickSingle(button).
            m.button = Tappable(Scenes.Sprite("button", s.transform, new Vector3(3.5f, -1.5f, 0), Art + "5-9/button.png", new Vector2(1, 1)), s, "OnClickSingle");
            // The fire is 1.2 below the pot at z 0.1, so it draws behind it.
            m.fire = Hidden(Scenes.Sprite("fire", parent, new Vector3(0, -3.2f, 0.1f), Art + "5-9/fire.png", Vector2.zero));
        }
        if (n == 9)
        {
            // The ingredients group sits at the pot's point, 0.05 in front, between the pot and
            // the mixture.
            m.ingredients = Scenes.Make("ingredients", parent, new Vector3(0, -2, -0.05f));
            for (int i = 0; i < 3; i++) Scenes.Sprite("ingredient" + i, m.ingredients.transform, new Vector3(0.6f * i - 0.6f, 0, 0), Art + "5-9/ingredient" + i + ".png", Vector2.zero);
        }
        return m;
    }

    static void Step5(Transform root)
    {
        var s = Scenes.Step<CB.Step5>(root, "Step5");
        Transform t = s.transform;
        // The bowl and its contents share one point; z from -0.1 to -0.4 stacks sugar, milk, syrup
        // and cream in front of the bowl.
        s.bowl = Scenes.Sprite("bowl", t, new Vector3(-1.5f, -2, 0), Art + "5-9/bowl.png", Vector2.zero);
        s.sugarInBowl = Hidden(Scenes.Sprite("sugarInBowl", t, new Vector3(-1.5f, -2, -0.1f), Art + "5-9/sugar_bowl.png", Vector2.zero));
        s.milkInBowl = Hidden(Scenes.Sprite("milkInBowl", t, new Vector3(-1.5f, -2, -0.2f), Art + "5-9/milk_bowl.png", Vector2.zero));
        s.milkInBowl.GetComponent<SpriteRenderer>().material = new Material { name = "Materials/ClipRect" };
        s.glucoseSyrupInPot = Scenes.Sprite("glucoseSyrupInPot", t, new Vector3(-1.5f, -2, -0.3f), Art + "5-9/syrup_bowl.png", Vector2.zero);
        // The syrup in the bowl keeps its object active and has only its renderer off, unlike the
        // other contents, which are inactive.
        s.glucoseSyrupInPot.GetComponent<SpriteRenderer>().enabled = false;
        s.creamInBowl = Hidden(Scenes.Sprite("creamInBowl", t, new Vector3(-1.5f, -2, -0.4f), Art + "5-9/cream_bowl.png", Vector2.zero));
        // The belt slides in from the right, one screen width.
        s.sugarBelt = Scenes.Make("sugarBelt", t, new Vector3(Native2dScreenUtil.GetScreenWidth(), 0, 0)).transform;
        Transform belt = s.sugarBelt;
        // Everything from here on is a child of the belt, so it all slides in together with it.
        s.sugar1 = Scenes.Sprite("sugar", belt, new Vector3(4, 0.5f, 0), Art + "5-9/sugar.png", Vector2.zero);
        s.sugarSpoon = Draggable(Scenes.Sprite("SugarSpoon", belt, new Vector3(3, -0.8f, 0), Art + "5-9/spoon.png", new Vector2(1.6f, 0.6f)));
        // The sugar in the spoon is a hidden child, 0.5 along the spoon, so it travels with the
        // dragged spoon.
        s.sugarInSpoon = Hidden(Scenes.Sprite("sugarInSpoon", s.sugarSpoon.transform, new Vector3(0.5f, 0, -0.1f), Art + "5-9/sugar_spoon.png", Vector2.zero));
        // The milk box can be both dragged and tapped; a tap calls OnClickSingle(milkBox).
        s.milkBox = Tappable(Draggable(Scenes.Sprite("MilkBox", belt, new Vector3(1.5f, 2, 0), Art + "5-9/milk.png", new Vector2(1, 1.6f))), s, "OnClickSingle");
        s.milkInBox = Hidden(Scenes.Sprite("milkInBox", s.milkBox.transform, new Vector3(-0.5f, -0.8f, -0.1f), Art + "5-9/milk_pour.png", Vector2.zero));
        s.glucoseSyrup = Draggable(Scenes.Sprite("glucose_syrup", belt, new Vector3(3.2f, 2, 0), Art + "5-9/syrup.png", new Vector2(0.8f, 1.6f)));
        // The syrup stream is a hidden child of the bottle, 0.6 left of it and 1 below.
        Hidden(Scenes.Sprite("fall", s.glucoseSyrup.transform, new Vector3(-0.6f, -1, 0), Art + "5-9/syrup_fall.png", Vector2.zero));
        s.creamBox = Scenes.Sprite("creamBox", belt, new Vector3(4.2f, -2.4f, 0), Art + "5-9/cream.png", Vector2.zero);
        s.creamSpoon = Draggable(Scenes.Sprite("CreamSpoon", belt, new Vector3(2.6f, -2.4f, -0.1f), Art + "5-9/spoon.png", new Vector2(1.6f, 0.6f)));
        s.creamInSpoon = Hidden(Scenes.Sprite("creamInSpoon", s.creamSpoon.transform, new Vector3(0.5f, 0, -0.1f), Art + "5-9/cream_spoon.png", Vector2.zero));
    }

    static void Step10(Transform root)
    {
        var s = Scenes.Step<CB.Step10>(root, "Step10");
        s.plate = Scenes.Sprite("plate", s.transform, new Vector3(-1.5f, -2, 0), Art + "10-19/plate.png", Vector2.zero);
        // The paper in the plate sits 0.1 in front of the plate and starts hidden.
        s.papperInPlate = Hidden(Scenes.Sprite("papperInPlate", s.transform, new Vector3(-1.5f, -2, -0.1f), Art + "10-19/paper_plate.png", Vector2.zero));
        // The paper roll starts at x 10, and the draggable paper sheet is its child, so it arrives
        // with the roll.
        s.membrane = Scenes.Sprite("membrane", s.transform, new Vector3(10, 0.5f, 0), Art + "10-19/paper_roll.png", Vector2.zero);
        s.papper = Draggable(Scenes.Sprite("Papper", s.membrane.transform, new Vector3(1.5f, 0, -0.1f), Art + "10-19/paper.png", new Vector2(2, 1.2f)));
    }

    static void Step21(Transform root)
    {
        var s = Scenes.Step<CB.Step21>(root, "Step21");
        s.mold = Scenes.Sprite("mold", s.transform, new Vector3(0, -2.6f, 0), Art + "20-23/mold.png", Vector2.zero);
        // The door and the start button are tappable with their input off; both call OnClickSingle
        // with themselves.
        s.machineDoor = Tappable(Scenes.Sprite("MachineDoor", s.transform, new Vector3(-3, 0, -0.1f), Art + "20-23/door.png", new Vector2(2.5f, 3)), s, "OnClickSingle");
        s.machineBtn = Tappable(Scenes.Sprite("MachineStartBtn", s.transform, new Vector3(3.5f, 0.5f, 0), Art + "20-23/btn_on.png", new Vector2(1, 1)), s, "OnClickSingle");
        s.freeze = Hidden(Scenes.Sprite("freeze", s.transform, new Vector3(0, 0, -0.2f), Art + "20-23/freeze.png", Vector2.zero));
        s.statesOk = Hidden(Scenes.Sprite("statesOk", s.transform, new Vector3(3.5f, 2, 0), Art + "20-23/ok.png", Vector2.zero));
        // The progress Slider is 400 by 30 and sits on the step's canvas at (100, 330).
        s.progress = Scenes.Ui("progress", Scenes.StepCanvas(s.transform), new Vector2(100, 330), new Vector2(400, 30), typeof(Slider));
    }

    /// <summary>
    /// The bar to cut, two rows of six pieces: vertical guides Line1-Line5 between the columns, then
    /// the horizontal Line6 between the rows.
    /// </summary>
    static void Step22(Transform root)
    {
        var s = Scenes.Step<CB.Step22>(root, "Step22");
        s.food = Scenes.Make("food", s.transform, new Vector3(0, -0.5f, 0));
        s.line = Scenes.Make("Line", s.food.transform, new Vector3(0, 0, -0.1f));
        for (int k = 1; k <= 6; k++)
        {
            // The first five lines are vertical; only Line6 runs across.
            bool across = k == 6;
            // The vertical lines fall at x = 0.8k - 2.4, giving -1.6, -0.8, 0, 0.8 and 1.6. Line6
            // is centred at 0 and uses line1.png instead of line0.png.
            var line = Scenes.Sprite("Line" + k, s.line.transform, new Vector3(across ? 0 : 0.8f * k - 2.4f, 0, 0), Art + "20-23/line" + (across ? "1" : "0") + ".png", Vector2.zero);
            // Start and End mark each line's ends: 0.7 above and below for vertical lines, and 2.4
            // left and right for Line6.
            Scenes.Make("Start", line.transform, across ? new Vector3(-2.4f, 0, 0) : new Vector3(0, 0.7f, 0));
            Scenes.Make("End", line.transform, across ? new Vector3(2.4f, 0, 0) : new Vector3(0, -0.7f, 0));
        }
        var cut = Scenes.Make("Cut", s.food.transform, Vector3.zero);
        for (int i = 0; i < 12; i++)
            Scenes.Sprite((i + 1).ToString(), cut.transform, new Vector3(0.8f * (i % 6) - 2, i < 6 ? 0.3f : -0.3f, 0), Art + "20-23/cut" + (i + 1) + ".png", Vector2.zero);
        // The knife starts at x 7.5 with dragging and its collider off.
        s.knife = Draggable(Scenes.Sprite("Knife", s.transform, new Vector3(7.5f, 1, -0.2f), Art + "20-23/knife1.png", new Vector2(0.6f, 2)));
    }

    static void Step23(Transform root)
    {
        var s = Scenes.Step<CB.Step23>(root, "Step23");
        RectTransform ui = Scenes.StepCanvas(s.transform);
        // The belt moves to one screen width left of the screen, which brings its ItemBox (a screen
        // and a half to its right, holding the items) onto the screen; SugarBoxesAction sends it off.
        var belt = (RectTransform)Scenes.Make("sugarBelt", ui, new Vector3(0, 230, 0), typeof(RectTransform)).transform;
        // The belt gets zero width and a height of 170; the items live in the ItemBox 1536 to its
        // right.
        belt.sizeDelta = new Vector2(0, 170);
        s.sugarBelt = belt;
        var box = Scenes.Make("ItemBox", belt, new Vector3(1536, 0, 0), typeof(RectTransform));
        // The items grid starts 425 left of the ItemBox, with 150-pixel cells 20 apart.
        var items = Scenes.Make("items", box.transform, new Vector3(-425, 0, 0), typeof(GridLayoutGroup));
        items.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
        items.GetComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        s.itemsParent = items.transform;
        // The template is parked 1000 below the centre and hidden.
        var item = Scenes.Ui("scrollItem", ui, new Vector2(0, -1000), new Vector2(150, 150), typeof(Button));
        Scenes.Ui("Icon", Scenes.Make("Box", item.transform, Vector3.zero).transform, Vector2.zero, new Vector2(120, 120), typeof(DynamicAsset));
        s.scrollItem = Hidden(item).transform;
        // The stove with the pot and the arm slides in from the right.
        s.stoveBelt = Scenes.Make("stoveBelt", s.transform, new Vector3(7.68f, 0, 0)).transform;
        // With stoveBelt as parent, the pot, mixture, arm and ball ride in with the stove. Since n
        // is 23, Machine makes no button or fire here.
        Mixer m = Machine(s, s.stoveBelt, 23);
        s.arm = m.arm;
        s.ball = m.ball;
        s.mixture = m.mixture;
        s.proccessBar = m.bar;
        // The progress bar starts hidden in this step.
        Hidden(m.bar.gameObject);
        // The fire is built here with the 24-29 picture and placed under the stove belt, so it
        // moves with the pot.
        s.fire = Hidden(Scenes.Sprite("fire", s.stoveBelt, new Vector3(0, -3.2f, 0.1f), Art + "24-29/fire.png", Vector2.zero));
        // The box starts inactive with its tap off, and a tap calls OnClickSingle(box).
        s.box = Hidden(Tappable(Scenes.Sprite("box", s.transform, Vector3.zero, Art + "24-29/box.png", new Vector2(1.2f, 1.2f)), s, "OnClickSingle"));
        // The butter is the box's Icon child and has no picture here.
        s.butter = Scenes.Sprite("Icon", s.box.transform, new Vector3(0, 0, -0.1f), null, Vector2.zero);
    }

    static void Step25(Transform root)
    {
        var s = Scenes.Step<CB.Step25>(root, "Step25");
        s.chocolateInPot = Scenes.Sprite("chocolateInPot", s.transform, new Vector3(-1.33f, 0.6f, 0), null, Vector2.zero);
        // Bars 1 to 3 sit at x = 1.6i - 0.4, which is 1.2, 2.8 and 4.4.
        s.foodBar = Enumerable.Range(1, 3).Select(i =>
        {
            var bar = Tappable(Scenes.Sprite("bar" + i, s.transform, new Vector3(1.6f * i - 0.4f, -1.9f, 0), Art + "24-29/bar.png", new Vector2(1.2f, 0.6f)), s, "OnClickSingle");
            // Each bar holds four hidden chocolate layers, stacked 0.01 apart in z, so later
            // layers draw in front.
            for (int j = 1; j <= 4; j++) Hidden(Scenes.Sprite("chocolate" + j, bar.transform, new Vector3(0, 0, -0.01f * j), null, Vector2.zero));
            return bar;
        }).ToArray();
    }

    /// <summary>
    /// The whole bar to tap, then the food: three pieces side by side, each a canvas the bites erase
    /// (the step gives the first the chosen flavour's picture, the others keep their own), with a
    /// TapEat and a ScreenCaptureRect that asks the capture camera how much of the piece is left.
    /// </summary>
    static void StepEat(Transform root)
    {
        var s = Scenes.Step<CB.StepEatFood>(root, "StepEat");
        // The capture camera sits at z -10 and sees only the ScreenShot layer.
        var camera = Scenes.Make("CaptureCamera", s.transform, new Vector3(0, 0, -10), typeof(Camera)).GetComponent<Camera>();
        camera.cullingMask = 1 << LayerMask.NameToLayer("ScreenShot");
        // Kept disabled, the camera does not render by itself each frame.
        camera.enabled = false;
        // The whole bar is 4.8 by 1.2, matching the three 1.6 by 1.2 pieces laid side by side.
        s.chocalate = Tappable(Scenes.Sprite("chocalate", s.transform, new Vector3(0, -0.5f, 0), null, new Vector2(4.8f, 1.2f)), s, "OnClickSingle");
        s.food = Hidden(Scenes.Make("food", s.transform, new Vector3(0, -0.5f, 0)));
        s.eatItems = new[] { "EatLayer_Food", "EatLayer_Food2", "EatLayer_Food3" }.Select((name, i) =>
        {
            // The pieces sit at x -1.6, 0 and 1.6 under the food group, which starts hidden.
            var piece = Scenes.Make(name, s.food.transform, new Vector3(1.6f * i - 1.6f, 0, 0), typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(ScreenCaptureRect), typeof(TapEat));
            var painter = piece.GetComponent<RenderTexturePainter>();
            // The 160 by 120 canvas has the same 4:3 shape as the 1.6 by 1.2 capture size.
            painter.canvasWidth = 160;
            painter.canvasHeight = 120;
            painter.brushScale = 1.5f;
            // Only the second and third pieces load piece2 and piece3 as their source here; the
            // first piece's source is left unset.
            if (i > 0) painter.sourceTexture = Resources.Load<Texture>("image/" + Art + "24-29/chocolate_bar/piece" + (i + 1));
            var capture = piece.GetComponent<ScreenCaptureRect>();
            // Each capture covers only its own piece, and all three share the one capture camera.
            capture.captureList = new[] { piece.transform };
            capture.captureSize = new Vector2(1.6f, 1.2f);
            capture.renderCamera = camera;
            var eat = piece.GetComponent<TapEat>();
            // TapEat is linked to its own painter and capture, so each piece is bitten and
            // measured separately.
            eat.painter = painter;
            eat.screenCaptureRect = capture;
            return piece.transform;
        }).ToArray();
        RectTransform ui = Scenes.StepCanvas(s.transform);
        var again = Scenes.Ui("eatAgain", ui, new Vector2(-300, -300), new Vector2(160, 100), typeof(Button));
        // eatAgain calls OnClickEatAgain, and both it and tapEat start hidden.
        again.GetComponent<Button>().onClick.AddPersistentCall(s, "OnClickEatAgain");
        s.eatAgain = (RectTransform)Hidden(again).transform;
        s.tapEat = (RectTransform)Hidden(Scenes.Ui("tapEat", ui, new Vector2(0, 250), new Vector2(300, 100))).transform;
    }
}

/*
 * Builds the whole Pretzel scene in code: a root made by Scenes.Factory with the eight ingredients
 * the menu shows, a shared background, and fifteen step objects, each filled with the sprites,
 * colliders, particle systems, clips and UI that its step component reads through public fields.
 * Objects are mostly created in the state a step begins in: hidden, fully transparent, drag
 * disabled, not playing or scaled to zero. The background is the one object several steps share.
 * Tap handlers are bound by method-name strings through Scenes.Touch and AddPersistentCall, so
 * each string must match a method on the step it is bound to. The static helpers at the end build
 * the pieces that recur across steps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using P = Pretzel;

/// <summary>
/// "Pretzel": the root with the Pretzel component, the shared background, and Step1 (the root
/// class) to Step15 as its children. The tools that SpriteDrag feeds with OnHover sit where their
/// messages go: a direct child of the step (CuttingMachine, armForFlour, BlenderForchocolate) or
/// one level further down (StickForFlour, BrushForEgg, dippingForFlour, FlopSpoon).
/// </summary>
public static class PretzelScene
{
    /// <summary>The layer the photo camera of Step14 sees: the pretzel and its decorations.</summary>
    const int PhotoLayer = 8;

    public static void Build()
    {
        // The step type and the ingredient list go to Scenes.Factory. Everything below is parented
        // under the returned object's transform.
        var root = Scenes.Factory("Pretzel", typeof(P.Pretzel), MenuUI.Ingredient.salt10g, MenuUI.Ingredient.sugar20g,
            MenuUI.Ingredient.yeast10g, MenuUI.Ingredient.flour300g, MenuUI.Ingredient.water200ml,
            MenuUI.Ingredient.chocolate300g, MenuUI.Ingredient.sprinkles30g, MenuUI.Ingredient.candies30g).transform;
        // The background sits at z 20, behind every step. Only its DynamicAsset is kept, and
        // Step6, Step9 and Step10 get that same component so they can change the picture.
        var bg = Scenes.Sprite("bg", root, new Vector3(0, 0, 20), "bg_cut/bg2.png", Vector2.zero).GetComponent<DynamicAsset>();

        var s1 = Scenes.Step<Step1>(root, "Step1");
        // Passing no picture path and a zero size leaves the cake's picture to be set later, for
        // example through a DynamicAsset url.
        s1.cake = Scenes.Sprite("cake", s1.transform, new Vector3(0, 0, 1), null, Vector2.zero);
        // Eight ingredient holders are named "0" to "7", all starting at (7, 0, 0).
        s1._ingredients = Enumerable.Range(0, 8).Select(i =>
        {
            var go = Scenes.Make(i.ToString(), s1.transform, new Vector3(7, 0, 0), typeof(SpriteRenderer), typeof(CircleAngularAction));
            // The angular motion is switched off so each holder stays put until the component is
            // enabled again.
            go.GetComponent<CircleAngularAction>().enabled = false;
            return go;
        }).ToArray();
        // The play button calls OnPlayBtn on Step1 when tapped, and it is hidden until the step
        // shows it.
        s1.playBtn = Scenes.Touch(Scenes.Sprite("playBtn", s1.transform, new Vector3(0, -2.6f, -1), null, new Vector2(1.6f, 1.2f)), s1, "OnPlayBtn");
        s1.playBtn.SetActive(false);

        var s2 = Scenes.Step<P.Step2>(root, "Step2");
        // The bowl's BoxCollider2D becomes the step's col. The three Faded sprites below are
        // children of the collider's object, so they move and scale with the bowl.
        s2.col = Scenes.Sprite("bowl", s2.transform, new Vector3(0, 0.8f, 0), null, new Vector2(3.5f, 2.5f)).GetComponent<BoxCollider2D>();
        s2.saltInBowl = Faded("saltInBowl", s2.col.transform).transform;
        s2.sugarInBowl = Faded("sugarInBowl", s2.col.transform).transform;
        s2.yeastInBowl = Faded("yeastInBowl", s2.col.transform).transform;
        // All three particle systems below sit at the drop point's origin, so they inherit its
        // position and its 120° turn about z.
        s2.dropPos = Pos("dropPos", s2, -0.8f, 2.6f);
        s2.dropPos.rotation = Quaternion.Euler(0, 0, 120);
        s2.psForSalt = Scenes.Make("psForSalt", s2.dropPos, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        s2.psForSugar = Scenes.Make("psForSugar", s2.dropPos, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        s2.psForYeast = Scenes.Make("psForYeast", s2.dropPos, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // The shaker belt is a RectTransform on the step's own canvas, starting at (1024, -250).
        s2.beltUI = Scenes.Make("belt", Scenes.StepCanvas(s2.transform, "Canvas"), new Vector3(1024, -250, 0), typeof(RectTransform)).transform;
        // Each shaker is a 150x200 UI element with UGUIDrag, placed on the belt at the given x.
        UGUIDrag Shaker(string name, float x) => Scenes.Ui(name, s2.beltUI, new Vector2(x, 0), new Vector2(150, 200), typeof(UGUIDrag)).GetComponent<UGUIDrag>();
        // The shakers sit 300 apart at x -300, 0 and 300, so the middle one is centred on the
        // belt.
        s2.dragForSalt = Shaker("salt", -300);
        s2.dragForSugar = Shaker("sugar", 0);
        s2.dragForYeast = Shaker("yeast", 300);

        var s3 = Scenes.Step<P.Step3>(root, "Step3");
        // The bowl starts at x -8 on the same y, -2.2, as bowlPos, so moving it to bowlPos only
        // changes its x, to -1.5.
        s3.bowl = Scenes.Sprite("bowl", s3.transform, new Vector3(-8, -2.2f, 0), null, Vector2.zero).transform;
        s3.bowlPos = Pos("bowlPos", s3, -1.5f, -2.2f);
        s3.flopInBowl = Faded("flopInBowl", s3.bowl);
        // Tapping the griddle calls OnClickGriddle on Step3.
        s3.griddle = Scenes.Touch(Scenes.Sprite("griddle", s3.transform, new Vector3(-1.5f, 0.6f, 0), null, new Vector2(3, 1.2f)), s3, "OnClickGriddle").transform;
        s3.flopOnGriddle = Faded("flopOnGriddle", s3.griddle);
        s3.ps = Scenes.Make("ps", s3.griddle, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Flops starts at x 8, and inPos sits at x 3 on the same y, 0.
        s3.flops = Scenes.Make("flops", s3.transform, new Vector3(8, 0, 0)).transform;
        s3.inPos = Pos("inPos", s3, 3, 0);
        var spoon = Scenes.Sprite("spoon", s3.flops, new Vector3(0, -1.6f, -1), null, new Vector2(1.6f, 0.6f), typeof(SpriteDrag), typeof(FlopSpoon));
        // Both dragging and the collider are off, so the spoon can be neither dragged nor hit
        // until both are enabled again.
        spoon.GetComponent<SpriteDrag>().enabled = false;
        spoon.GetComponent<Collider2D>().enabled = false;
        s3.spoon = spoon.GetComponent<FlopSpoon>();
        // FlopSpoon gets the colliders of the flour and the griddle, which are the areas it is
        // given to work with.
        s3.spoon.flour = Scenes.Sprite("flour", s3.flops, new Vector3(0, 1, 0), null, new Vector2(1.8f, 1.8f)).GetComponent<Collider2D>();
        s3.spoon.griddle = s3.griddle.GetComponent<Collider2D>();
        // The flour on the spoon is a hidden child of the spoon, so it follows the spoon wherever
        // it is dragged.
        s3.spoon.flourOnSpoon = Scenes.Sprite("flourOnSpoon", spoon.transform, Vector3.zero, null, Vector2.zero);
        s3.spoon.flourOnSpoon.SetActive(false);
        // The spoon and the step hold the same SpriteRenderer for the flop on the griddle, so a
        // change made through either one shows in both.
        s3.spoon.flourOnGriddle = s3.flopOnGriddle;

        var s4 = Scenes.Step<P.Step4>(root, "Step4");
        s4.col = Scenes.Sprite("bowl", s4.transform, new Vector3(-1, -1.6f, 0), null, new Vector2(3.5f, 2.5f)).GetComponent<BoxCollider2D>();
        s4.waterInBottle = Faded("waterInBowl", s4.col.transform).gameObject;
        s4.waterPipe = Scenes.Sprite("waterPipe", s4.transform, new Vector3(7, 1.6f, -1), null, new Vector2(1.2f, 2), typeof(SpriteDrag));
        s4.waterPipePos = Pos("waterPipePos", s4, 0, 1.4f);
        // Frames gives the drop the pictures 5pretzel_cut/3/water0.png to water2.png. The drop is
        // hidden until the pouring shows it.
        s4.waterDrop = Frames(Scenes.Sprite("waterDrop", s4.transform, new Vector3(-1, 0, -0.5f), null, Vector2.zero), "5pretzel_cut/3/water");
        s4.waterDrop.gameObject.SetActive(false);

        var s5 = Scenes.Step<P.Step5>(root, "Step5");
        s5.col = Scenes.Sprite("bowl", s5.transform, new Vector3(0, -1.6f, 0), null, new Vector2(3.5f, 2.5f)).GetComponent<BoxCollider2D>();
        // The water, ball and batter are stacked on the bowl at z 0, -0.1 and -0.2 so that their
        // order stays fixed. The batter's DynamicAsset is kept so its picture can be swapped, and
        // it starts hidden.
        s5.waterinBowl = Scenes.Sprite("waterInBowl", s5.col.transform, Vector3.zero, null, Vector2.zero).transform;
        s5.ball = Scenes.Sprite("ball", s5.col.transform, new Vector3(0, 0, -0.1f), null, Vector2.zero).transform;
        s5.asset = Scenes.Sprite("batter", s5.col.transform, new Vector3(0, 0, -0.2f), null, Vector2.zero).GetComponent<DynamicAsset>();
        s5.asset.gameObject.SetActive(false);
        s5.drag = Scenes.Sprite("spoon", s5.transform, new Vector3(7, 1.6f, -1), null, new Vector2(0.8f, 2.2f), typeof(SpriteDrag)).GetComponent<SpriteDrag>();
        // The step's progress bar comes from Bar: three stars, hidden.
        s5.pb = Bar(s5);

        var s6 = Scenes.Step<P.Step6>(root, "Step6");
        s6.bg = bg;
        // The flop gets a 4x2 size and a picture set directly. The flour sprite sits 0.1 in front
        // of it on z at the same x and y.
        var flop = Scenes.Sprite("flop", s6.transform, new Vector3(0, -1, 0), "5pretzel_cut/6/flour1.png", new Vector2(4, 2));
        // Like the tools of Step10 and Step13, the stick sits one level down, under an empty
        // "tools" object.
        var stick = Scenes.Sprite("stick", Scenes.Make("tools", s6.transform, Vector3.zero).transform, new Vector3(-2.5f, 2, -1), null,
            new Vector2(3, 0.6f), typeof(SpriteDrag), typeof(StickForFlour));
        s6.stick = stick.GetComponent<StickForFlour>();
        s6.stick.flop = flop;
        s6.stick.flour = Scenes.Sprite("flour", s6.transform, new Vector3(0, -1, -0.1f), "5pretzel_cut/6/dough_original1.png", Vector2.zero);
        // The field four refers to the flop transform.
        s6.four = flop.transform;
        // LeftPos and rightPos flank the flop at x -2 and 2 on its y of -1.
        s6.leftPos = Pos("leftPos", s6, -2, -1);
        s6.rightPos = Pos("rightPos", s6, 2, -1);

        var s7 = Scenes.Step<P.Step7>(root, "Step7");
        var cutter = Scenes.Sprite("machine", s7.transform, new Vector3(7, 2, -1), null, new Vector2(1.5f, 1.5f), typeof(SpriteDrag), typeof(CuttingMachine));
        // Three clips, cutflour1 to cutflour3, are added to the cutter, each 0.5 s long and each
        // calling OnCutEnd.
        for (int i = 1; i <= 3; i++) Scenes.Clip(cutter, "cutflour" + i, 0.5f, "OnCutEnd");
        var machine = cutter.GetComponent<CuttingMachine>();
        machine.inPos = Pos("inPos", s7, 3.5f, 2);
        // The doughs sit 1.3 apart at x -2, -0.7 and 0.6. Each line sits 0.65 to the right of its
        // dough, which is halfway to the next dough: x -1.35, -0.05 and 1.25.
        machine.doughs = Enumerable.Range(0, 3).Select(i => Scenes.Sprite("dough" + (i + 1), s7.transform, new Vector3(-2 + 1.3f * i, -0.5f, 0), null, Vector2.zero).transform).ToArray();
        machine.lines = Enumerable.Range(0, 3).Select(i => Scenes.Sprite("line" + (i + 1), s7.transform, new Vector3(-1.35f + 1.3f * i, -0.5f, 0), null, new Vector2(0.3f, 2)).transform).ToArray();
        // Only the first cut line is visible at the start.
        machine.lines[1].gameObject.SetActive(false);
        machine.lines[2].gameObject.SetActive(false);

        var s8 = Scenes.Step<P.Step8>(root, "Step8");
        s8.texSwitch = Frames(Scenes.Sprite("dough", s8.transform, new Vector3(0, -0.5f, 0), null, Vector2.zero), "5pretzel_cut/8/dough");
        // One arm is built per side. For side -1 the arm starts at (-7, 1.5) with its circle at
        // (-1.6, -0.5), its inPos at (-3.5, 1.5) and its catchPos at (-1.6, 0.3), which is
        // directly above the circle. Side 1 mirrors these positions.
        s8.arms = new[] { -1, 1 }.Select(side =>
        {
            string name = side < 0 ? "Left" : "Right";
            var go = Scenes.Sprite("arm" + name, s8.transform, new Vector3(7 * side, 1.5f, -1), null, new Vector2(1.2f, 1.2f), typeof(SpriteDrag), typeof(armForFlour));
            var arm = go.GetComponent<armForFlour>();
            arm.circleCol = Scenes.Make("circle" + name, s8.transform, new Vector3(1.6f * side, -0.5f, 0), typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
            // Each circle collider has a radius of 0.4, around the point each arm targets.
            arm.circleCol.radius = 0.4f;
            arm.inPos = Pos("inPos" + name, s8, 3.5f * side, 1.5f);
            arm.catchPos = Pos("catchPos" + name, s8, 1.6f * side, 0.3f);
            // The arm's particle system is its child and does not play until Play is called.
            arm.ps = Particles("ps", go.transform);
            return go.transform;
        }).ToArray();
        s8.pb = Bar(s8);

        var s9 = Scenes.Step<P.Step9>(root, "Step9");
        s9.bg = bg;
        // Tapping the dough calls OnFlourClick. Its collider, its DynamicAsset and a particle
        // child all belong to that same object.
        var dough = Scenes.Touch(Scenes.Sprite("dough", s9.transform, new Vector3(0, -0.5f, 0), null, new Vector2(4, 2.5f)), s9, "OnFlourClick");
        s9.col = dough.GetComponent<BoxCollider2D>();
        s9.flour = dough.GetComponent<DynamicAsset>();
        s9.ps = Particles("ps", dough.transform);

        var s10 = Scenes.Step<P.Step10>(root, "Step10");
        // The "egg" clip, 2 s long, is placed on the step object itself and calls OnEggEnd.
        Scenes.Clip(s10.gameObject, "egg", 2, "OnEggEnd");
        s10.bg = bg;
        // This pretzel sprite is not kept in any field, so nothing on Step10 refers to it.
        Scenes.Sprite("pretzel", s10.transform, new Vector3(0, -0.5f, 0), null, new Vector2(4, 2.5f));
        // The brush starts at x 7, and brushInPos sits at x 3 on the same y of 1.5.
        s10.brush = Scenes.Sprite("brush", Scenes.Make("tools", s10.transform, Vector3.zero).transform, new Vector3(7, 1.5f, -1), null,
            new Vector2(0.8f, 1.6f), typeof(SpriteDrag), typeof(BrushForEgg)).transform;
        s10.brushInPos = Pos("brushInPos", s10, 3, 1.5f);

        var s11 = Scenes.Step<P.Step11>(root, "Step11");
        // Tapping the oven calls OnCloseDoor on Step11.
        s11.Oven = Scenes.Touch(Scenes.Sprite("Oven", s11.transform, new Vector3(0, 0, 0), null, new Vector2(5, 3.6f)), s11, "OnCloseDoor");
        s11.door = Scenes.Sprite("door", s11.transform, new Vector3(-4.2f, 0, -0.5f), null, Vector2.zero).transform;
        // The plate starts at y -3, and platePosition sits at y -0.5 on the same x of 0.
        s11.plate = Scenes.Sprite("plate", s11.transform, new Vector3(0, -3, -0.2f), null, Vector2.zero).transform;
        s11.platePosition = Pos("platePosition", s11, 0, -0.5f);
        s11.assetFlour = Scenes.Sprite("pretzel", s11.plate, new Vector3(0, 0, -0.1f), null, Vector2.zero).GetComponent<DynamicAsset>();
        s11.banner = Scenes.Sprite("banner", s11.transform, new Vector3(0, 2.6f, -2), null, Vector2.zero).transform;
        // The banner is scaled to zero, so it and all of its children stay invisible until it is
        // scaled up.
        s11.banner.localScale = Vector3.zero;
        s11.btnForTemperature = Scenes.Sprite("temperature", s11.banner, new Vector3(-1.2f, 0, -0.1f), null, Vector2.zero).transform;
        s11.btnForTemperatureSmall = Scenes.Sprite("temperatureSmall", s11.banner, new Vector3(-0.6f, 0, -0.1f), null, Vector2.zero).transform;
        s11.btnForTime = Scenes.Sprite("time", s11.banner, new Vector3(1.2f, 0, -0.1f), null, Vector2.zero).transform;
        s11.btnForTimeSmall = Scenes.Sprite("timeSmall", s11.banner, new Vector3(0.6f, 0, -0.1f), null, Vector2.zero).transform;
        // The two tap buttons cover the big temperature and time markers at x -1.2 and 1.2. Each
        // one passes its own object to its handler as an argument.
        var temperature = Scenes.Sprite("btnTemperature", s11.banner, new Vector3(-1.2f, 0, -0.2f), null, new Vector2(0.9f, 0.9f));
        Scenes.Touch(temperature, s11, "OnSetTemperature", temperature);
        var time = Scenes.Sprite("btnTime", s11.banner, new Vector3(1.2f, 0, -0.2f), null, new Vector2(0.9f, 0.9f));
        Scenes.Touch(time, s11, "OnSetTime", time);
        s11.ps = Particles("ps", s11.transform);
        // PsFinish is a child of the plate, so it moves with the plate.
        s11.psFinish = Particles("psFinish", s11.plate);

        var s12 = Scenes.Step<P.Step12>(root, "Step12");
        // This belt sits at (1024, 230) on the step's canvas.
        s12.belt = Scenes.Make("belt", Scenes.StepCanvas(s12.transform, "Canvas"), new Vector3(1024, 230, 0), typeof(RectTransform)).transform;
        var scroll = Scenes.Ui("scroll", s12.belt, Vector2.zero, new Vector2(700, 180), typeof(ScrollRect));
        var content = Scenes.Make("content", scroll.transform, Vector3.zero, typeof(GridLayoutGroup));
        ((RectTransform)content.transform).sizeDelta = new Vector2(660, 150);
        content.GetComponent<GridLayoutGroup>().cellSize = new Vector2(150, 150);
        content.GetComponent<GridLayoutGroup>().spacing = new Vector2(20, 0);
        scroll.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        for (int i = 0; i < 4; i++)
        {
            // Each item holds a box, and the box holds a 130x130 button named "0" to "3".
            var box = Scenes.Make("box", Scenes.Make("item" + i, content.transform, Vector3.zero, typeof(RectTransform)).transform, Vector3.zero, typeof(RectTransform));
            Scenes.Ui(i.ToString(), box.transform, Vector2.zero, new Vector2(130, 130), typeof(Button));
        }
        s12.scrollRect = scroll.transform;
        s12.itemsParent = content.transform;
        // Tapping the plate calls onPlateclick. The plate and its chunk stay hidden until the step
        // shows them.
        s12.plate = Scenes.Touch(Scenes.Sprite("plate", s12.transform, new Vector3(2, -1.5f, -0.5f), null, new Vector2(2.5f, 1.5f)), s12, "onPlateclick").transform;
        Scenes.Sprite("chunk", s12.plate, new Vector3(0, 0, -0.1f), null, Vector2.zero);
        s12.plate.gameObject.SetActive(false);
        var pot = Scenes.Sprite("pot", s12.transform, new Vector3(-1.5f, -1.5f, 0), null, new Vector2(3, 2));
        s12.chocolateInBowl = Scenes.Sprite("chocolateInBowl", pot.transform, new Vector3(0, 0, -0.1f), null, Vector2.zero);
        s12.chocolateInBowl.SetActive(false);
        var blender = Scenes.Sprite("blender", s12.transform, new Vector3(7, 1.5f, -1), null, new Vector2(1, 2.5f), typeof(SpriteDrag), typeof(BlenderForchocolate));
        s12.blender = blender.transform;
        blender.GetComponent<BlenderForchocolate>().ball = Scenes.Sprite("ball", blender.transform, new Vector3(0, -1, -0.1f), null, Vector2.zero).transform;
        // The blender is given the same DynamicAsset that Step12 knows as chocolateInBowl, so what
        // the blender does shows in the step's pot.
        blender.GetComponent<BlenderForchocolate>().chocolateInBowl = s12.chocolateInBowl.GetComponent<DynamicAsset>();
        s12.blenderPos = Pos("blenderPos", s12, 2, 1.5f);

        var s13 = Scenes.Step<P.Step13>(root, "Step13");
        // The "dip" clip, 1.5 s long, calls OnFinished and is kept as anim.
        s13.anim = Scenes.Clip(s13.gameObject, "dip", 1.5f, "OnFinished");
        var bowl13 = Scenes.Sprite("chocolateInBowl", s13.transform, new Vector3(-1, -1.5f, 0), null, new Vector2(3, 2));
        s13.assetChocolateInBowl = bowl13.GetComponent<DynamicAsset>();
        s13.assetLittleChocolate = Scenes.Sprite("littleChocolate", bowl13.transform, new Vector3(0, 0, -0.1f), null, Vector2.zero).GetComponent<DynamicAsset>();
        var dipper = Scenes.Sprite("pretzel", Scenes.Make("tools", s13.transform, Vector3.zero).transform, new Vector3(3, 1.5f, -1), null,
            new Vector2(2, 1.5f), typeof(SpriteDrag), typeof(dippingForFlour));
        // The chocolate is a child of the dragged pretzel, so it follows the pretzel while it is
        // dipped.
        s13.assetChocolateOnFlour = Scenes.Sprite("chocolate", dipper.transform, new Vector3(0, 0, -0.1f), null, Vector2.zero).GetComponent<DynamicAsset>();

        var s14 = Scenes.Step<P.Step14>(root, "Step14");
        var pretzel = Scenes.Touch(Scenes.Sprite("pretzel", s14.transform, new Vector3(0, 0.5f, 0), null, new Vector2(4, 3)), s14, "OnDecorate");
        s14.flour = pretzel.GetComponent<DynamicAsset>();
        s14.parent = Scenes.Make("decorations", s14.transform, new Vector3(0, 0, -0.5f)).transform;
        s14.item = Scenes.Sprite("item", s14.transform, Vector3.zero, null, Vector2.zero);
        s14.item.SetActive(false);
        // Only the pretzel and the item template are put on PhotoLayer here.
        pretzel.layer = s14.item.layer = PhotoLayer;
        s14.takePhotoCamera = Scenes.Make("PhotoCamera", s14.transform, new Vector3(0, 0, -10), typeof(Camera)).GetComponent<Camera>();
        // 1 << 8 is 256, a mask that holds only PhotoLayer. The camera therefore renders just the
        // objects on that layer, and it stays disabled until needed.
        s14.takePhotoCamera.cullingMask = 1 << PhotoLayer;
        s14.takePhotoCamera.enabled = false;
        var canvas14 = Scenes.StepCanvas(s14.transform, "Canvas");
        s14.can = canvas14.GetComponent<Canvas>();
        // The photo rectangle is 400x300 at (0, 50) on the canvas.
        s14.rectTrans = (RectTransform)Scenes.Make("photoRect", canvas14, new Vector3(0, 50, 0), typeof(RectTransform)).transform;
        s14.rectTrans.sizeDelta = new Vector2(400, 300);
        // ScrollPos sits at y -300, while DecorBar places both bars at y -600.
        s14.scrollPos = Scenes.Make("scrollPos", canvas14, new Vector3(0, -300, 0), typeof(RectTransform)).transform;
        s14.scrollForSprinkle = DecorBar("sprinkles", canvas14);
        s14.scrollForCandy = DecorBar("candies", canvas14);
        // These two buttons open the sprinkle and candy bars through persistent calls that name
        // the handlers on Step14.
        Scenes.Ui("btnSprinkle", canvas14, new Vector2(-440, 120), new Vector2(120, 120), typeof(Button))
            .GetComponent<Button>().onClick.AddPersistentCall(s14, "OnShowSprinkleScroll");
        Scenes.Ui("btnCandy", canvas14, new Vector2(-440, -20), new Vector2(120, 120), typeof(Button))
            .GetComponent<Button>().onClick.AddPersistentCall(s14, "OnShowCandyScroll");

        var s15 = Scenes.Step<P.Step15>(root, "Step15");
        // The painter's SpriteRenderer and RenderTexturePainter share one object. The brush scale
        // is 2.5.
        s15.painter = Scenes.Make("painter", s15.transform, Vector3.zero, typeof(SpriteRenderer), typeof(RenderTexturePainter)).GetComponent<RenderTexturePainter>();
        s15.painter.brushScale = 2.5f;
        var canvas15 = Scenes.StepCanvas(s15.transform, "Canvas");
        s15.can = canvas15.GetComponent<Canvas>();
        // The checker covers the same 400x300 rectangle at (0, 50) as the photo rectangle of
        // Step14. Its brushRadius is 75.
        var checker = Scenes.Make("checker", canvas15, new Vector3(0, 50, 0), typeof(RectTransform), typeof(PaintCompleteChecker));
        ((RectTransform)checker.transform).sizeDelta = new Vector2(400, 300);
        s15.checker = checker.GetComponent<PaintCompleteChecker>();
        s15.checker.brushRadius = 75;
        s15.tapToEat = Scenes.Ui("tapToEat", canvas15, new Vector2(0, -250), new Vector2(300, 100), typeof(Button)).GetComponent<Button>();
        s15.tapToEat.gameObject.SetActive(false);
        // The eat-again button is bound to Reset on Step15 and is hidden until shown.
        s15.btnEatAgain = Scenes.Ui("btnEatAgain", canvas15, new Vector2(-432, -304), new Vector2(140, 140), typeof(Button)).GetComponent<Button>();
        s15.btnEatAgain.onClick.AddPersistentCall(s15, "Reset");
        s15.btnEatAgain.gameObject.SetActive(false);
        // The sound is loaded from Resources at build time. If nothing is at that path, the field
        // is null.
        s15.eatAudio = Resources.Load<AudioClip>("Music/Sounds/Monster eat");
    }

    /// <summary>
    /// Pos makes an empty marker under the step at (x, y, 0). The steps use these markers as
    /// reference points.
    /// </summary>
    static Transform Pos(string name, Component step, float x, float y) => Scenes.Make(name, step.transform, new Vector3(x, y, 0)).transform;

    static SpriteRenderer Faded(string name, Transform parent)
    {
        // The sprite sits 0.1 in front of its parent on z with no picture yet.
        var sr = Scenes.Sprite(name, parent, new Vector3(0, 0, -0.1f), null, Vector2.zero).GetComponent<SpriteRenderer>();
        // White with alpha 0 leaves the sprite invisible until its alpha is raised.
        sr.color = new Color(1, 1, 1, 0);
        return sr;
    }

    static Particle2DSystem Particles(string name, Transform parent)
    {
        var ps = Scenes.Make(name, parent, Vector3.zero, typeof(Particle2DSystem)).GetComponent<Particle2DSystem>();
        // With playOnAwake off, Start does not begin emitting, so the particles stay idle until
        // Play is called.
        ps.playOnAwake = false;
        return ps;
    }

    /// <summary>A picture switching through three frames PREFIX0..2.png.</summary>
    static TextureSwitch Frames(GameObject go, string prefix)
    {
        var ts = go.AddComponent<TextureSwitch>();
        // For the prefix "5pretzel_cut/8/dough" this gives dough0.png, dough1.png and dough2.png.
        ts.path = Enumerable.Range(0, 3).Select(i => prefix + i + ".png").ToArray();
        ts.switchInterval = 10;
        return ts;
    }

    /// <summary>A hidden progress bar of three stars at the top of the step.</summary>
    static ProccessBar Bar(Component step)
    {
        var go = Scenes.Make("pb", step.transform, new Vector3(0, 3, -1), typeof(ProccessBar));
        var pb = go.GetComponent<ProccessBar>();
        // The stars sit one unit apart at x -1, 0 and 1, centred on the bar, which is at y 3.
        pb.Stars = Enumerable.Range(0, 3).Select(i => Scenes.Sprite("star" + i, go.transform, new Vector3(i - 1, 0, 0), null, Vector2.zero)).ToArray();
        // Only the bar object is deactivated, and that hides all three stars with it.
        go.SetActive(false);
        return pb;
    }

    /// <summary>
    /// A decoration bar below the screen: four items, each a highlight image (off) holding the
    /// button named by its 1-based number.
    /// </summary>
    static Transform DecorBar(string name, Transform canvas)
    {
        // The bar is 800x160, and its content is 680 wide.
        var bar = Scenes.Ui(name, canvas, new Vector2(0, -600), new Vector2(800, 160), typeof(ScrollRect));
        var content = Scenes.Make("content", bar.transform, Vector3.zero, typeof(RectTransform));
        ((RectTransform)content.transform).sizeDelta = new Vector2(680, 150);
        bar.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
        for (int i = 0; i < 4; i++)
        {
            // Items are 170 apart at x -255, -85, 85 and 255, centred in the content.
            var item = Scenes.Make("item" + i, content.transform, new Vector3(-255 + 170 * i, 0, 0), typeof(RectTransform));
            var highlight = Scenes.Ui("highlight", item.transform, Vector2.zero, new Vector2(150, 150));
            // Only the highlight's Image is disabled. The button inside stays visible, and its
            // name is i + 1, so "1" to "4".
            highlight.GetComponent<Image>().enabled = false;
            Scenes.Ui((i + 1).ToString(), highlight.transform, Vector2.zero, new Vector2(130, 130), typeof(Button));
        }
        return bar.transform;
    }
}

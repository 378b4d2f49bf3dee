/*
 * Plays the pretzel factory with pointer commands, first from Step1 through Step15 to the Map,
 * then step by step to check individual rules. Open starts a fresh scene and stores its root,
 * which Step<T> and Enter both need. Enter hides Step1 and shows another step, so a test can begin
 * mid-recipe after one frame. Assertions read fields of each step's component, sprite paths
 * through Pic, menu ticks through Ticked, and Next's presence through NextShown.
 * Sprinkle1AndCandy1 and Bites are shared scripts that tests run whole or split in two with Take
 * and Skip.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using P = Pretzel;

/// <summary>The pretzel recipe from the root Step1 to Step15, played with the pointer.</summary>
public class PretzelTests : Play
{
    /// <summary>
    /// Set by Open and replaced on every Open. Step and Enter need it to be set first.
    /// </summary>
    Transform root;

    void Open()
    {
        Start("Pretzel");
        root = GameObject.Find("Pretzel").transform;
    }

    /// <summary>
    /// Finds the child named StepN under root, active or not, and returns its component of type T.
    /// </summary>
    T Step<T>(int n) where T : Component => root.Find("Step" + n).GetComponent<T>();

    /// <summary>Leaves Step1 for step n at once, as GoStep would.</summary>
    void Enter(int n)
    {
        root.Find("Step1").gameObject.SetActive(false);
        root.Find("Step" + n).gameObject.SetActive(true);
        // One frame passes so the newly shown step can run before commands arrive.
        Host.Frame();
    }

    static void Do(params string[] commands)
    {
        foreach (string c in commands) Player.Command(c);
    }

    static string Pic(Component c) => Player.Picture(c.gameObject);
    static bool NextShown => GameObject.Find("Canvas/NextBtn") != null;
    /// <summary>
    /// Walks the menu by child index: the Ingredient value picks a row under the first child's
    /// first child, and that row's first child is its tick. The enum order must therefore match the
    /// row order.
    /// </summary>
    static bool Ticked(MenuUI.Ingredient i) =>
        Object.FindObjectOfType<MenuUI>().transform.GetChild(0).GetChild(0).GetChild((int)i).GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// The first four lines place sprinkle 1 and the last four place candy 1. Tests split the
    /// script at 4 to act between the two.
    /// </summary>
    static readonly string[] Sprinkle1AndCandy1 =
    {
        "tap Pretzel/Step14/Canvas/btnSprinkle", "wait 2.1", "tap Pretzel/Step14/Canvas/sprinkles/content/item0/highlight/1",
        "tap Pretzel/Step14/pretzel -1 0.5", "tap Pretzel/Step14/Canvas/btnCandy", "wait 2.1",
        "tap Pretzel/Step14/Canvas/candies/content/item0/highlight/1", "tap Pretzel/Step14/pretzel 1 -0.5",
    };

    /// <summary>Bites over the pretzel's rect, three rows of three.</summary>
    static readonly string[] Bites = new[] { "-1.33 -1", "0 -1", "1.33 -1", "-1.33 0", "0 0", "1.33 0", "-1.33 1", "0 1", "1.33 1" }
        .Select(offset => "tap Pretzel/Step15/Canvas/checker " + offset).ToArray();

    [Fact]
    public void PretzelIsMadeStepByStepAndEatenThenTheMapLoads()
    {
        Open();
        var game = root.GetComponent<P.Pretzel>();
        Host.Frame();
        // One frame after Start, exactly one play has been counted.
        Assert.Equal(1, UIManager.instance.playCount);

        Do("wait 5.5", "tap Pretzel/Step1/playBtn", "wait 4.2");
        var s2 = Step<P.Step2>(2);
        Assert.True(s2.gameObject.activeSelf);
        Assert.False(Step<Step1>(1).cake.activeInHierarchy);
        // Next stays hidden until all three items have been dragged into the bowl.
        foreach (string item in new[] { "salt", "sugar", "yeast" })
        {
            Assert.False(NextShown);
            Do("down Pretzel/Step2/Canvas/belt/" + item, "move Pretzel/Step2/bowl", "up", "wait 2.2");
        }
        Assert.All(new[] { s2.saltInBowl, s2.sugarInBowl, s2.yeastInBowl }, t => Assert.Equal(1, t.GetComponent<SpriteRenderer>().color.a));
        Assert.True(Ticked(MenuUI.Ingredient.salt10g) && Ticked(MenuUI.Ingredient.sugar20g) && Ticked(MenuUI.Ingredient.yeast10g));

        // The spoon fills at the flour and empties on the griddle. Two griddle taps 0.9 s apart
        // then move the flop into the bowl.
        Do("tap Canvas/NextBtn", "wait 1.1", "down Pretzel/Step3/flops/spoon", "move Pretzel/Step3/flops/flour",
            "move Pretzel/Step3/griddle", "wait 0.6", "up", "tap Pretzel/Step3/griddle", "wait 0.9", "tap Pretzel/Step3/griddle", "wait 1.1");
        var s3 = Step<P.Step3>(3);
        Assert.True(s3.spoon.isFinished);
        Assert.Equal(1, s3.flopInBowl.color.a, 3);
        Assert.Equal(0, s3.flopOnGriddle.color.a, 3);
        Assert.True(Ticked(MenuUI.Ingredient.flour300g) && NextShown);

        Do("tap Canvas/NextBtn", "wait 0.6", "down Pretzel/Step4/waterPipe", "move Pretzel/Step4/bowl", "up", "wait 2.6");
        Assert.Equal(1, Step<P.Step4>(4).waterInBottle.GetComponent<SpriteRenderer>().color.a);
        Assert.True(Ticked(MenuUI.Ingredient.water200ml) && NextShown);

        Do("tap Canvas/NextBtn", "wait 1.1", "down Pretzel/Step5/spoon", "move Pretzel/Step5/bowl", "wait 8.2", "up", "wait 0.2");
        var s5 = Step<P.Step5>(5);
        Assert.Equal("image/5pretzel_cut/4/batter0_4", Pic(s5.asset));
        Assert.False(s5.waterinBowl.gameObject.activeSelf);
        Assert.True(NextShown);

        // The rolling pin: 3.4 s over the dough turns it; it is picked up again and rolls on to 10.2 s.
        Do("tap Canvas/NextBtn", "down Pretzel/Step6/tools/stick", "move Pretzel/Step6/flop", "wait 4.2", "up");
        var s6 = Step<P.Step6>(6);
        Assert.Equal("image/bg_cut/bg3", Pic(s6.bg));
        // The stick has turned to 90 degrees, within one degree.
        Assert.Equal(90, s6.stick.transform.eulerAngles.z, 1);
        Assert.Equal("image/5pretzel_cut/6/dough_original3", Pic(s6.stick.flour.transform));
        Assert.False(s6.stick.isFinished);
        Do("down Pretzel/Step6/tools/stick", "wait 7", "up", "wait 0.1");
        Assert.True(s6.stick.isFinished && NextShown);
        Assert.Equal("image/5pretzel_cut/6/dough_original7", Pic(s6.stick.flour.transform));
        Assert.Equal("image/5pretzel_cut/6/flour7", Pic(s6.stick.flop.transform));

        Do("tap Canvas/NextBtn", "wait 0.6");
        // Leaving Step6 switches the background from bg3 to bg2.
        Assert.Equal("image/bg_cut/bg2", Pic(s6.bg));
        var machine = Step<P.Step7>(7).GetComponentInChildren<CuttingMachine>();
        // Dough heights are recorded before cutting so the drops can be measured afterwards.
        float[] doughY = machine.doughs.Select(d => d.position.y).ToArray();
        for (int line = 1; line <= 3; line++)
        {
            Assert.False(NextShown);
            Do("down Pretzel/Step7/machine", "move Pretzel/Step7/line" + line, "wait 1.1", "up");
        }
        Assert.All(machine.lines, l => Assert.False(l.gameObject.activeSelf));
        // After the third cut the machine leaves and is not dragged again.
        Assert.False(machine.GetComponent<SpriteDrag>().enabled);
        Assert.Equal(20, machine.transform.position.x, 2);
        // After three cuts the doughs have dropped by 0.3, 0.2 and 0.1 in order, rounded to two
        // decimals.
        Assert.Equal(new[] { 0.3f, 0.2f, 0.1f }, machine.doughs.Select((d, i) => (float)System.Math.Round(doughY[i] - d.position.y, 2)));
        Assert.True(NextShown);

        Do("tap Canvas/NextBtn", "wait 0.6", "down Pretzel/Step8/armLeft", "move Pretzel/Step8/circleLeft", "wait 0.6", "up",
            "down Pretzel/Step8/armRight", "move Pretzel/Step8/circleRight", "wait 0.6", "up");
        var s8 = Step<P.Step8>(8);
        foreach (var arm in s8.GetComponentsInChildren<armForFlour>())
        {
            Assert.False(arm.circleCol.gameObject.activeSelf);
            // Each arm has moved to its catch position, within 0.01.
            Assert.True((arm.catchPos.position - arm.transform.position).magnitude < 0.01f);
        }
        Assert.True(s8.pb.gameObject.activeSelf);
        Do("wait 10.2");
        Assert.Equal("image/5pretzel_cut/8/dough2", Pic(s8.texSwitch));
        Assert.True(NextShown);

        // Four taps on the dough reach the fold4 frame.
        Do("tap Canvas/NextBtn", "tap Pretzel/Step9/dough", "tap Pretzel/Step9/dough", "tap Pretzel/Step9/dough", "tap Pretzel/Step9/dough");
        Assert.Equal("image/5pretzel_cut/9/fold4", Pic(Step<P.Step9>(9).flour));
        Assert.True(NextShown);

        Do("tap Canvas/NextBtn", "wait 0.6", "down Pretzel/Step10/tools/brush", "move Pretzel/Step10/pretzel");
        // The step's animation plays while the brush is over the pretzel.
        Assert.True(Step<P.Step10>(10).GetComponent<Animation>().isPlaying);
        Do("wait 2.1", "up");
        Assert.True(NextShown);

        Do("tap Canvas/NextBtn", "wait 0.6", "tap Pretzel/Step11/Oven", "wait 1.1", "tap Pretzel/Step11/banner/btnTemperature",
            "wait 1.1", "tap Pretzel/Step11/banner/btnTime", "wait 7");
        var s11 = Step<P.Step11>(11);
        Assert.Equal("image/5pretzel_cut/11/pretzel1", Pic(s11.assetFlour));
        Assert.Equal(1.3f, s11.plate.localScale.x, 3);
        Assert.True(NextShown);

        // Picking item0 puts chunk 1_1 on the plate. Three plate taps 1.1 s apart advance it one
        // frame each, to 1_4, and a fourth tap empties it.
        Do("tap Canvas/NextBtn", "wait 4.2", "tap Pretzel/Step12/Canvas/belt/scroll/content/item0/box/0", "wait 0.6");
        var s12 = Step<P.Step12>(12);
        Assert.Equal("image/5pretzel_cut/12-14/chunck/1_1", Pic(s12.plate.GetChild(0)));
        Do("tap Pretzel/Step12/plate", "wait 1.1", "tap Pretzel/Step12/plate", "wait 1.1", "tap Pretzel/Step12/plate", "wait 1.1");
        Assert.Equal("image/5pretzel_cut/12-14/chunck/1_4", Pic(s12.plate.GetChild(0)));
        Assert.Equal("image/5pretzel_cut/12-14/mix/chocolate0_2", Pic(s12.chocolateInBowl.transform));
        Do("tap Pretzel/Step12/plate", "wait 0.6");
        Assert.False(s12.plate.GetChild(0).gameObject.activeSelf);
        // item0 gives chocolateIndex 0. Step12 in the next test picks item2 and gets 2.
        Assert.Equal(0, game.chocolateIndex);
        Assert.True(Ticked(MenuUI.Ingredient.chocolate300g));
        // After 4.1 s of blending the mixture is at frame 6 and Next is still hidden. After 8.2 s
        // it reaches frame 8 and Next appears.
        Do("down Pretzel/Step12/blender", "move Pretzel/Step12/pot", "wait 4.1");
        Assert.Equal("image/5pretzel_cut/12-14/mix/chocolate0_6", Pic(s12.chocolateInBowl.transform));
        Assert.False(NextShown);
        Do("wait 4.1", "up");
        Assert.Equal("image/5pretzel_cut/12-14/mix/chocolate0_8", Pic(s12.chocolateInBowl.transform));
        Assert.True(NextShown);

        Do("tap Canvas/NextBtn", "down Pretzel/Step13/tools/pretzel", "move Pretzel/Step13/chocolateInBowl", "wait 1.6", "up");
        var s13 = Step<P.Step13>(13);
        Assert.Equal("image/5pretzel_cut/12-14/mixture/chocolate0_mixture", Pic(s13.assetChocolateInBowl));
        Assert.Equal("image/5pretzel_cut/12-14/pretzel/0", Pic(s13.assetChocolateOnFlour));
        Assert.True(NextShown);

        Do("tap Canvas/NextBtn");
        Do(Sprinkle1AndCandy1);
        var s14 = Step<P.Step14>(14);
        Assert.Equal("image/5pretzel_cut/14.1-15/0", Pic(s14.flour));
        Assert.Equal(new[] { "image/5pretzel_cut/14.1-15/sprinkles/sprinkles1", "image/5pretzel_cut/14.1-15/candy/candy1" },
            s14.parent.Cast<Transform>().Select(Pic));
        Assert.True((new Vector3(-1, 1, 0) - s14.parent.GetChild(0).position).magnitude < 0.01f);
        Assert.True(Ticked(MenuUI.Ingredient.sprinkles30g) && Ticked(MenuUI.Ingredient.candies30g));

        Do("tap Canvas/NextBtn", "wait 0.6");
        var s15 = Step<P.Step15>(15);
        Assert.True(s15.gameObject.activeSelf);
        // The photo camera sees the pretzel's layer only: the placeholder pretzel is white, the rest black.
        Assert.Equal(new Vector2(1024, 768), new Vector2(game.tex.width, game.tex.height));
        Assert.Equal(Color.white, game.tex.GetPixel(512, 434));
        Assert.Equal(Color.black, game.tex.GetPixel(100, 100));
        // The painter erases from the same texture the photo wrote.
        Assert.Same(game.tex, s15.painter.sourceTexture);
        // Six bites are not enough. All nine push Progress to at least 0.8.
        Do(Bites.Take(6).ToArray());
        Assert.False(NextShown);
        Do(Bites.Skip(6).ToArray());
        Assert.True(s15.checker.Progress >= 0.8f);
        Assert.True(NextShown && s15.btnEatAgain.gameObject.activeSelf);
        Do("tap Canvas/NextBtn");
        Assert.True(Printed("StepDone: Pretzel"));
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }

    [Fact]
    public void SpoonAndStirringWorkOnlyWhenTheirTurnComes()
    {
        Open();
        Enter(3);
        var s3 = Step<P.Step3>(3);
        Do("wait 1.1", "tap Pretzel/Step3/griddle", "wait 0.9");
        // Tapping the griddle before the spoon has poured leaves the bowl empty.
        Assert.Equal(0, s3.flopInBowl.color.a);
        // An empty spoon over the griddle drops nothing; it fills at the flour first.
        Do("down Pretzel/Step3/flops/spoon", "move Pretzel/Step3/griddle", "wait 0.6");
        Assert.False(s3.spoon.isFinished);
        Do("move Pretzel/Step3/flops/flour", "move Pretzel/Step3/griddle", "wait 0.6", "up");
        Assert.True(s3.spoon.isFinished);
        Assert.Equal(1, s3.flopOnGriddle.color.a);
        // The finger hint moves to the griddle's x.
        Assert.Equal(s3.griddle.position.x, s3.finger.transform.position.x, 3);
        Do("tap Pretzel/Step3/griddle", "tap Pretzel/Step3/griddle", "wait 0.9");
        // In the full run two taps 0.9 s apart gave alpha 1. Here two taps back to back give 0.5,
        // so only one of them counted.
        Assert.Equal(0.5f, s3.flopInBowl.color.a, 3);
        Assert.False(NextShown);

        Open();
        Enter(5);
        var s5 = Step<P.Step5>(5);
        // Stirring time runs only while the spoon is in the bowl: 3 s in, 3 s out, 5.2 s in.
        Do("wait 1.1", "down Pretzel/Step5/spoon", "move Pretzel/Step5/bowl", "wait 3", "move Pretzel/Step5/bowl 0 3", "wait 3");
        // After 3 s in the bowl the batter is at frame 1. The ball did not turn while the spoon
        // was out.
        Assert.Equal("image/5pretzel_cut/4/batter0_1", Pic(s5.asset));
        Assert.Equal(0, s5.ball.eulerAngles.z);
        Do("move Pretzel/Step5/bowl", "wait 4.4");
        // 3 s plus 4.4 s makes 7.4 s in the bowl, which gives frame 3. The 0.6 s that follows, 8 s
        // in all, reaches frame 4.
        Assert.Equal("image/5pretzel_cut/4/batter0_3", Pic(s5.asset));
        Assert.False(NextShown);
        Do("wait 0.6", "up");
        Assert.Equal("image/5pretzel_cut/4/batter0_4", Pic(s5.asset));
        Assert.True(NextShown);
        NoErrors();
    }

    [Fact]
    public void FlavourAndDecorationChoicesKeepTheirRules()
    {
        Open();
        Enter(12);
        var s12 = Step<P.Step12>(12);
        var content = s12.scrollRect.GetComponent<UnityEngine.UI.ScrollRect>().content;
        // Odd items carry the lock; the third flavour (index 2) is free.
        Assert.Equal(new[] { false, true, false, true }, content.Cast<Transform>().Select(i => i.Find("box/" + i.GetSiblingIndex() + "/[LOCK]") != null));
        Do("wait 4.2", "tap Pretzel/Step12/Canvas/belt/scroll/content/item2/box/2", "wait 0.6");
        // The tapped flavour item is hidden from the belt.
        Assert.False(content.GetChild(2).gameObject.activeSelf);
        Assert.Equal("image/5pretzel_cut/12-14/chunck/3_1", Pic(s12.plate.GetChild(0)));
        // A second tap within the cooldown is ignored.
        Do("tap Pretzel/Step12/plate", "tap Pretzel/Step12/plate");
        // _clickTime counts one of the two quick taps.
        Assert.Equal(1, s12._clickTime);
        Assert.Equal(2, root.GetComponent<P.Pretzel>().chocolateIndex);
        // Index 2 shows chunk 3_x, just as index 0 showed 1_x in the full run.
        Assert.Equal("image/5pretzel_cut/12-14/chunck/3_2", Pic(s12.plate.GetChild(0)));
        Assert.Equal("image/5pretzel_cut/12-14/mix/chocolate2_0", Pic(s12.chocolateInBowl.transform));

        Open();
        Enter(14);
        var s14 = Step<P.Step14>(14);
        // Candy item1's option 2 carries a lock.
        Assert.NotNull(GameObject.Find("Pretzel/Step14/Canvas/candies/content/item1/highlight/2/[LOCK]"));
        // A tap on the pretzel before an item is picked places nothing.
        Do("tap Pretzel/Step14/Canvas/btnSprinkle", "wait 2.1", "tap Pretzel/Step14/pretzel");
        // No decoration was placed, because no item had been picked.
        Assert.Equal(0, s14.parent.childCount);
        Do(Sprinkle1AndCandy1.Take(4).ToArray());
        // The sprinkle alone adds one child and leaves Next hidden until the candy is placed.
        Assert.Equal(1, s14.parent.childCount);
        Assert.False(NextShown);
        Do(Sprinkle1AndCandy1.Skip(4).ToArray());
        Assert.True(NextShown);
        NoErrors();
    }

    [Fact]
    public void EatingAgainBringsThePretzelBackAndItCanBeEatenToTheEnd()
    {
        Open();
        Enter(14);
        Do(Sprinkle1AndCandy1);
        Do("tap Canvas/NextBtn", "wait 0.6");
        var s15 = Step<P.Step15>(15);
        Do(Bites);
        Assert.True(s15.checker.Progress >= 0.8f);
        // After the nine bites the photo's centre pixel is fully erased.
        Assert.Equal(0, s15.painter.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(512, 434).a);
        Do("wait 0.6", "tap Pretzel/Step15/Canvas/btnEatAgain");
        // eatAgain resets Progress to 0, hides itself and restores the centre pixel's alpha to 1.
        Assert.Equal(0, s15.checker.Progress);
        Assert.False(s15.btnEatAgain.gameObject.activeSelf);
        Assert.Equal(1, s15.painter.GetComponent<SpriteRenderer>().sprite.texture.GetPixel(512, 434).a);
        Do(Bites.Take(6).ToArray());
        // The button stays hidden after six bites and shows after all nine.
        Assert.False(s15.btnEatAgain.gameObject.activeSelf);
        Do(Bites.Skip(6).ToArray());
        Assert.True(s15.btnEatAgain.gameObject.activeSelf);
        Do("tap Canvas/NextBtn");
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }
}

/*
 * Drives the CandyRing scene with typed pointer commands and checks what each recipe step leaves
 * behind. Steps holds one command segment per step, and every segment after the first opens with a
 * tap on Canvas/NextBtn. PlayTo(n) therefore replays n segments and stops just before the tap that
 * opens the next step. The long test walks every step, and the others play up to one step and then
 * vary it: stirring interrupted, a freeze left running, eating again.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using CR = CandyRing;

/// <summary>The candy ring recipe played with the pointer, from Step1 to the Map.</summary>
public class CandyRingTests : Play
{
    /// <summary>The typed commands of one playthrough, a segment a step, each ending before Next.</summary>
    public static readonly string[] Steps =
    {
        "wait 5.5",
        @"tap CandyRing/Step1/UI/PlayBtn
          wait 3.5
          tap CandyRing/Step2/UI/SugarBelt/ItemBox/Items/1
          wait 1.2
          tap CandyRing/Step2/box
          wait 1.7
          down CandyRing/Step2/plate/lemon
          move CandyRing/Step2/stove/pot
          up
          wait 0.7
          tap CandyRing/Step2/lemon
          tap CandyRing/Step2/lemon
          wait 1.2
          down CandyRing/Step2/glucose_syrup
          move CandyRing/Step2/stove/pot
          up
          wait 2.7",
        @"tap Canvas/NextBtn
          wait 0.5
          tap CandyRing/Step3/button
          wait 1.2
          down CandyRing/Step3/arm
          move CandyRing/Step3/pot
          wait 8.5
          up
          wait 1",
        @"tap Canvas/NextBtn
          wait 2.6
          tap CandyRing/Step4/UI/ScrollView/Content/0",
        "tap Canvas/NextBtn\nwait 1.2\n" + string.Concat(Enumerable.Range(1, 4).Select(k =>
            "down CandyRing/Step5/pipe\nmove CandyRing/Step5/bowl/WaterInBowl" + k + " 0 1.2\nup\nwait 3.2\n")),
        "tap Canvas/NextBtn\nwait 3.5\n" + string.Concat(Enumerable.Range(1, 4).Select(k =>
            "tap CandyRing/Step6/UI/RingBelt/ItemBox/Items/" + (2 * k - 1) + "\nwait 1.2\ndown CandyRing/Step6/ring\n" +
            "move CandyRing/Step6/bowl/WaterInBowl" + k + " 0 1.5\nmove CandyRing/Step6/bowl/WaterInBowl" + k + "\nup\n")),
        @"tap Canvas/NextBtn
          wait 0.5
          tap CandyRing/Step7/MachineDoor
          wait 1.2
          tap CandyRing/Step7/MachineStartBtn
          wait 8.5
          tap CandyRing/Step7/MachineStartBtn
          wait 2.5",
        @"tap Canvas/NextBtn
          wait 2.8
          tap CandyRing/Step8/mold2/2
          wait 0.5
          tap CandyRing/StepEat/candy
          tap CandyRing/StepEat/candy
          tap CandyRing/StepEat/candy
          tap CandyRing/StepEat/candy
          wait 0.5",
        @"tap Canvas/NextBtn
          wait 0.2",
    };

    /// <summary>
    /// Splits a segment into lines, trims indentation and any carriage return left inside the
    /// verbatim strings, drops blank lines, and hands each line to Player.Command in order.
    /// </summary>
    static void Do(string commands)
    {
        foreach (string line in commands.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)) Player.Command(line);
    }

    /// <summary>
    /// Loads the scene afresh before replaying. For example, PlayTo(2) runs Steps[0] and Steps[1],
    /// which leaves Step2 finished with NextBtn showing but not tapped.
    /// </summary>
    static void PlayTo(int steps)
    {
        Start("CandyRing");
        foreach (string segment in Steps.Take(steps)) Do(segment);
    }

    static CR.CandyRing Game => UnityEngine.Object.FindObjectOfType<CR.CandyRing>();
    /// <summary>
    /// Transform.Find under the CandyRing root also reaches inactive children, so a hidden step can
    /// still be fetched. NextShown uses GameObject.Find, which returns only active objects, so it
    /// reads false while the button is hidden.
    /// </summary>
    static GameObject Step(string name) => GameObject.Find("CandyRing").transform.Find(name).gameObject;
    static string Picture(string path) => Player.Picture(GameObject.Find(path));
    /// <summary>
    /// The menu row is named after the enum member, such as sugar300g. Its tick child is found even
    /// when inactive, so activeSelf can be read.
    /// </summary>
    static bool Ticked(MenuUI.Ingredient i) => GameObject.Find("Canvas/Menu/bg/content/" + i).transform.Find("tick").gameObject.activeSelf;
    static bool NextShown => GameObject.Find("Canvas/NextBtn") != null;
    static float Alpha(GameObject go) => go.GetComponent<SpriteRenderer>().color.a;

    [Fact]
    public void PlayingTheRecipeKeepsTheChoicesTicksTheMenuAndGoesBackToTheMap()
    {
        Start("CandyRing");
        Do(Steps[0]);
        Assert.True(Printed("[module] food1.0_core_candyring"));
        Assert.Equal(1, UIManager.instance.playCount);
        var step1 = Step("Step1").GetComponent<Step1>();
        // Each Step1 ingredient should sit 2.5 units from the world origin, compared to two
        // decimal places.
        Assert.All(step1._ingredients, g => Assert.Equal(2.5f, g.transform.position.magnitude, 2));
        Assert.True(step1.playBtn.activeSelf);

        Do(Steps[1]);
        var step2 = Step("Step2").GetComponent<CR.Step2>();
        Assert.Equal("1", Game.sugarName);
        Assert.Equal(new[] { "2", "4" }, step2.itemsParent.Cast<Transform>().Where(t => t.Find("[LOCK]") != null).Select(t => t.name));
        Assert.Equal("image/1candy_ring_cut/2/1", Player.Picture(step2.box.transform.Find("Icon").gameObject));
        Assert.Equal("image/1candy_ring_cut/2/inpot1", Player.Picture(step2.sugarInPot));
        Assert.Equal("image/1candy_ring_cut/2/lemon", Player.Picture(step2.lemon));
        Assert.Equal(1f, Alpha(step2.lemonInPot));
        Assert.Equal(1f, Alpha(step2.glucoseSyrupInPot), 2);
        Assert.True(Ticked(MenuUI.Ingredient.sugar300g) && Ticked(MenuUI.Ingredient.lemon2drops) && Ticked(MenuUI.Ingredient.glucose_syrup100ml));
        Assert.True(NextShown);

        Do(Steps[2]);
        Assert.Equal("image/1candy_ring_cut/3/mix1_2", Picture("CandyRing/Step3/pot/mixture"));
        Assert.False(Step("Step3").GetComponent<CR.Step3>().ball.GetComponent<RotationAction>().enabled);
        Assert.True(NextShown);

        Do(Steps[3]);
        Assert.Equal("1", Game.iceMoldName);
        Assert.True(GameObject.Find("CandyRing/Step4/UI/ScrollView/Content/0/Background/Checkmark") != null);
        Assert.Equal(new[] { "1", "3" }, Step("Step4").GetComponent<CR.Step4>().itemsParent.Cast<Transform>()
            .Where(t => t.Find("[LOCK]") != null).Select(t => t.name));
        Assert.True(NextShown);

        // Steps[4] pours into WaterInBowl1 to WaterInBowl4 in turn. Each pour presses the pipe,
        // moves with the extra arguments 0 1.2, releases, and waits 3.2 seconds.
        Do(Steps[4]);
        var step5 = Step("Step5").GetComponent<CR.Step5>();
        Assert.Equal("image/1candy_ring_cut/5/1", Player.Picture(step5.bowl));
        Assert.All(step5.waterInBowl, c => Assert.Equal("image/1candy_ring_cut/5/colour1", Player.Picture(c)));
        Assert.All(step5.waterInBowl, c => Assert.True(Alpha(c) >= 0.99f));
        Assert.Equal(CR.Step5.maskRect[0, 2], step5.waterInBowl[2].GetComponent<SpriteMask>().maskSize);
        Assert.True(NextShown);

        Do(Steps[5]);
        // Steps[5] taps belt items 2k-1 for k = 1 to 4, so the chosen ring names are 1, 3, 5 and 7
        // in that order.
        Assert.Equal(new[] { "1", "3", "5", "7" }, Game.ringName);
        Assert.Equal("image/1candy_ring_cut/6/ring_down/5", Picture("CandyRing/Step6/bowl/WaterInBowl3/ring"));
        Assert.True(Ticked(MenuUI.Ingredient.pedestalx4));
        Assert.True(NextShown);

        Do(Steps[6]);
        var step7 = Step("Step7").GetComponent<CR.Step7>();
        Assert.True(Ticked(MenuUI.Ingredient.candies30g));
        Assert.True(step7.statesOk.activeSelf);
        Assert.False(step7.freeze.activeSelf);
        Assert.Equal(-2.6f, step7.mold.transform.position.y, 2);
        Assert.Equal("image/1candy_ring_cut/6/ring_down/7", Player.Picture(step7.rings[3]));
        Assert.True(NextShown);

        Do(Steps[7]);
        var eat = Step("StepEat").GetComponent<CR.StepEat>();
        Assert.Equal(1, Game.eatIndex);
        Assert.Equal("image/1candy_ring_cut/6/3", Player.Picture(eat.ring));
        Assert.Equal("image/1candy_ring_cut/8-9/1/1_3", eat.candy.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(Player.Picture(eat.candy));
        Assert.True(eat.eatAgain.gameObject.activeSelf);
        Assert.True(NextShown);

        Do(Steps[8]);
        Assert.True(Printed("StepDone: CandyRing"));
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }

    [Fact]
    public void StirringCountsOnlyWhileTheArmIsInThePotAndGoesOnFromWhereItStopped()
    {
        PlayTo(2);
        // Repeats Steps[2] up to the stir. After 3 seconds it moves the held pointer with the
        // arguments 0 4 instead of staying on the pot.
        Do(@"tap Canvas/NextBtn
             wait 0.5
             tap CandyRing/Step3/button
             wait 1.2
             down CandyRing/Step3/arm
             move CandyRing/Step3/pot
             wait 3
             move CandyRing/Step3/pot 0 4");
        // Counts every host line starting with "step ", so an unchanged count over the next 5
        // seconds shows that stirring paused.
        Func<int> ticks = () => Host.Lines.Count(l => l.StartsWith("step "));
        int stirred = ticks();
        Do("wait 5");
        Assert.Equal(stirred, ticks());
        Assert.Equal("image/1candy_ring_cut/3/mix1_1", Picture("CandyRing/Step3/pot/mixture"));
        Assert.False(GameObject.Find("CandyRing/Step3/arm/ball").GetComponent<RotationAction>().enabled);
        Assert.False(NextShown);
        Do(@"move CandyRing/Step3/pot
             wait 6");
        // The expected 81 counts every step line printed so far, including those from before the
        // interruption.
        Assert.Equal(81, ticks());
        Assert.Equal("image/1candy_ring_cut/3/mix1_2", Picture("CandyRing/Step3/pot/mixture"));
        Assert.True(NextShown);
        NoErrors();
    }

    [Fact]
    public void AFreezeLeftRunningCracksAndStartsOverUntilItIsStoppedInTime()
    {
        // PlayTo(6) ends with Step6 done. The commands below follow Steps[6] but wait 9.6 seconds
        // instead of tapping the start button again after 8.5.
        PlayTo(6);
        Do(@"tap Canvas/NextBtn
             wait 0.5
             tap CandyRing/Step7/MachineDoor
             wait 1.2
             tap CandyRing/Step7/MachineStartBtn
             wait 9.6");
        var step7 = Step("Step7").GetComponent<CR.Step7>();
        Assert.True(step7.freeze.activeSelf);
        Assert.All(step7.waterInBowl, c => Assert.False(c.activeSelf));
        Assert.True(Printed("[sound] Music/Sounds/Digital alarm clock warning"));
        Do("wait 4");
        Assert.False(step7.freeze.activeSelf || step7.statesOk.activeSelf || NextShown);
        Assert.All(step7.waterInBowl, c => Assert.Equal("image/1candy_ring_cut/5/colour1", Player.Picture(c)));
        Assert.Equal(0.8f, step7.mold.transform.position.y, 2);
        // Replays Steps[6] without its first line, the NextBtn tap, because Step7 is already open.
        // The newline kept at the start becomes an empty line that Do skips.
        Do(Steps[6].Substring(Steps[6].IndexOf('\n')));
        Assert.True(step7.statesOk.activeSelf);
        Assert.True(NextShown);
        NoErrors();
    }

    [Fact]
    public void EatingAgainBringsTheCandyBackForFourMoreBites()
    {
        // PlayTo(8) includes the four bites of Steps[7], so the candy is already eaten when
        // EatAgain is tapped.
        PlayTo(8);
        Do("tap CandyRing/StepEat/UI/EatAgain");
        Assert.Equal("image/1candy_ring_cut/8-9/1/1", Picture("CandyRing/StepEat/candy"));
        Assert.Null(GameObject.Find("CandyRing/StepEat/UI/EatAgain"));
        Do("tap CandyRing/StepEat/candy");
        Assert.Equal("image/1candy_ring_cut/8-9/1/1_0", Picture("CandyRing/StepEat/candy"));
        Do(Steps[8]);
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }
}

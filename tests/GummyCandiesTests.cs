/*
 * Plays the gummy factory from a fixed script of pointer commands. Recipe holds one block of lines
 * per visit of a step. Cook(from, to) joins the blocks from index from up to, but not including,
 * to and types them in order. Each test replays the recipe up to the step it examines, then acts
 * by hand or checks state. Later blocks assume the earlier ones have run, so a test's Cook calls
 * start at 0 and each later call begins where the previous one stopped. Checks read the
 * GummyCandies component's fields, sprite paths, child counts, lock markers and log lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The gummy factory played with the pointer. Free slots are picked: jello "1" and mould "0" (slot
/// 0), and candy "5" (slot 4), the one the shovel meets first on its way up from where it rests.
/// </summary>
public class GummyCandiesTests : Play
{
    /// <summary>
    /// Prefix shared by every sprite path asserted in this file.
    /// </summary>
    const string Art = "image/3gummy_candies_cut/";

    /// <summary>
    /// The recipe as a player types it, one block a visit of a step (Step3 twice, around Step4). The bag
    /// is tapped twice in Step4 and in Step14, as a child does.
    /// </summary>
    static readonly string[][] Recipe =
    {
        new[] { "wait 5.5", "tap GummyCandies/Step1/UI/PlayBtn", "wait 1.2" },
        new[] { "down GummyCandies/Step2/tap", "move GummyCandies/Step2/pot", "up", "wait 3", "tap Canvas/NextBtn" },
        new[] { "wait 1.2", "tap GummyCandies/Step3/bag" },
        new[] { "wait 0.3", "tap GummyCandies/Step4/bag/collider", "tap GummyCandies/Step4/bag/collider", "wait 1.2" },
        new[] { "tap GummyCandies/Step3/bag", "wait 3.2", "tap Canvas/NextBtn" },
        new[] { "wait 3.3", "tap GummyCandies/Step5/UI/Belt/ItemBox/1", "wait 1.2", "tap GummyCandies/Step5/box", "wait 0.8", "tap Canvas/NextBtn" },
        new[] { "wait 1.2", "down GummyCandies/Step6/arm", "move GummyCandies/Step6/pot", "wait 11", "up", "tap Canvas/NextBtn" },
        new[] { "wait 2.7", "tap GummyCandies/Step7/UI/ScrollRect/Content/0", "tap Canvas/NextBtn" },
        new[] { "wait 1.2" }.Concat(Enumerable.Range(1, 4).SelectMany(k => new[] { "down GummyCandies/Step8/waterPiple",
            "move GummyCandies/Step8/bowl/WaterInBowl" + k, "up", "wait 3.2" })).Concat(new[] { "tap Canvas/NextBtn" }).ToArray(),
        new[] { "tap GummyCandies/Step9/MachineDoor", "wait 1.2", "tap GummyCandies/Step9/MachineStartBtn", "wait 8.5",
            "tap GummyCandies/Step9/MachineStartBtn", "wait 2.5", "tap Canvas/NextBtn" },
        new[] { "wait 1.2", "down GummyCandies/Step10/Scoop", "move GummyCandies/Step10/Griddle", "up", "wait 1.2",
            "tap GummyCandies/Step10/Griddle", "wait 5.2", "tap Canvas/NextBtn" },
        Enumerable.Range(1, 3).SelectMany(k => new[] { "wait 1.6", "down GummyCandies/Step11/candy" + k, "wait 5.2", "up" })
            .Concat(new[] { "wait 0.6", "tap Canvas/NextBtn" }).ToArray(),
        new[] { "wait 4.3" }.Concat(Enumerable.Repeat(new[] { "down GummyCandies/Step12/shovel", "move GummyCandies/Step12/UI/Belt/ItemBox/5/Box/collider",
            "move GummyCandies/Step12/pourOutPos 0 -0.6", "up", "wait 1.6" }, 2).SelectMany(b => b)).Concat(new[] { "tap Canvas/NextBtn" }).ToArray(),
        new[] { "wait 1.2", "down GummyCandies/Step13/Box", "move GummyCandies/Step13/scale", "up", "wait 1.7", "tap Canvas/NextBtn" },
        new[] { "wait 0.5", "tap GummyCandies/Step14/Box/Collider", "tap GummyCandies/Step14/Box/Collider", "wait 2.2", "tap GummyCandies/Step14/Box/pot(Clone)/candies(Clone)",
            "tap GummyCandies/Step14/Box/pot(Clone)/candies(Clone)", "wait 0.5", "tap Canvas/NextBtn" },
    };

    /// <summary>
    /// Skip and Take select blocks from to to − 1, and equal bounds type nothing. The indices run:
    /// 0 Step1, 1 Step2, 2 Step3, 3 Step4, 4 Step3 again, 5 Step5, and so on up to 14 Step14. For
    /// example, Cook(4, 6) types the second Step3 visit and Step5.
    /// </summary>
    static void Cook(int from, int to) => Type(Recipe.Skip(from).Take(to - from).SelectMany(b => b).ToArray());

    static void Type(params string[] lines)
    {
        foreach (string line in lines) Player.Command(line);
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, so parts of a step that has been left can
    /// still be read.
    /// </summary>
    static string Picture(Transform root, string path) => Player.Picture(root.Find(path).gameObject);

    [Fact]
    public void TheRecipePlaysFromStep1ToTheMap()
    {
        Start("GummyCandies");
        var game = Object.FindObjectOfType<GummyCandies.GummyCandies>();
        Transform steps = game.transform;
        // Cook(0, 4) ends inside Step4, after its exit back to Step3.
        Cook(0, 4);
        Assert.True(Printed("[sound] UI/button_common"));
        // Step4's exit hands back to Step3, which kept its opened bag: the next tap pours it.
        Assert.True(steps.Find("Step3").gameObject.activeSelf);
        Assert.Equal(Art + "3/gelatine1", Picture(steps, "Step3/bag"));
        // Pours the opened bag in Step3, then picks jello item 1 in Step5.
        Cook(4, 6);
        Assert.Equal(1f, steps.Find("Step3/gelatineInPot").GetComponent<SpriteRenderer>().color.a);
        // In both tests jello reads one less than the tapped item's name: item 1 gives "0" and
        // item 3 gives "2".
        Assert.Equal("0", game.jello);
        Assert.Equal(Art + "4/jello0_1", Picture(steps, "Step5/sugarInPot"));
        // Item 2 carries a lock marker and item 1 does not.
        Assert.NotNull(steps.Find("Step5/UI/Belt/ItemBox/2/[LOCK]"));
        Assert.Null(steps.Find("Step5/UI/Belt/ItemBox/1/[LOCK]"));
        // Cook(6, 8) stirs Step6 for 11 s and picks mould 0 in Step7.
        Cook(6, 8);
        Assert.Equal(Art + "5/mixture0_2", Picture(steps, "Step6/mixture"));
        Assert.Equal("0", game.moldName);
        Assert.True(steps.Find("Step7/UI/ScrollRect/Content/0/Background/Checkmark").gameObject.activeSelf);
        // Cook(8, 10) fills the four bowl parts with water, then freezes Step9 and stops it after
        // 8.5 s.
        Cook(8, 10);
        Assert.Equal(Art + "7/modle0", Picture(steps, "Step8/bowl"));
        Assert.All(Enumerable.Range(1, 4), k => Assert.Equal(Art + "7/modle0_mix0", Picture(steps, "Step8/bowl/WaterInBowl" + k)));
        Assert.Equal(Art + "8/modle0_gummy0_1", Picture(steps, "Step9/mold"));
        // Cook(10, 12) scoops onto the griddle in Step10 and holds each of Step11's three candies
        // for 5.2 s.
        Cook(10, 12);
        Assert.Equal(Art + "10/gummy_candies0_0", Picture(steps, "Step11/candy3"));
        Cook(12, 14);
        // Two pours: the bag holds two candies beside pot_up and pot_bottom; the needle shows few.
        Transform pot = steps.Find("Step12/belt/pot");
        // Four children after two pours. The shovel test leaves three after one pour, so each pour
        // adds exactly one candy.
        Assert.Equal(4, pot.childCount);
        Assert.Equal(Art + "11/coating5", Picture(pot, "candies(Clone)"));
        // An angle of −40 degrees reads back as 320 from eulerAngles, checked within half a
        // degree.
        Assert.Equal(360f - 40, steps.Find("Step13/weightCounter").eulerAngles.z, 0.5f);
        foreach (string item in new[] { "water400ml", "gelatine50g", "jello200g", "candy_molds", "sugar200g" })
            Assert.NotNull(GameObject.Find("Canvas/Menu/bg/content/" + item + "/tick"));
        // Only one play has been counted since Start.
        Assert.Equal(1, UIManager.instance.playCount);
        // The last block taps Step14's box twice and its candies twice, then taps Next.
        Cook(14, 15);
        // Each bag tears once, however often it is tapped.
        Assert.Equal(2, Host.Lines.Count(l => l.Contains("Paper tear")));
        Assert.True(Printed("[module] food1.0_core_gummycandies"));
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }

    [Fact]
    public void TheJelloBeltLeavesTheScreenWithThePour()
    {
        Start("GummyCandies");
        // Stops before block 5, so this test picks the Step5 item itself.
        Cook(0, 5);
        Type("wait 3.3", "tap GummyCandies/Step5/UI/Belt/ItemBox/3", "wait 1.2", "tap GummyCandies/Step5/box", "wait 2");
        // After the pour the belt is gone, so a tap on item 1 throws.
        Assert.Throws<System.ArgumentException>(() => Type("tap GummyCandies/Step5/UI/Belt/ItemBox/1"));
        Assert.Equal("2", Object.FindObjectOfType<GummyCandies.GummyCandies>().jello);
        NoErrors();
    }

    [Fact]
    public void TheFreezerLeftRunningPastTheMarkStartsOver()
    {
        Start("GummyCandies");
        // Replays up to Step9 and leaves the freezer to this test.
        Cook(0, 9);
        Transform step = GameObject.Find("GummyCandies/Step9").transform;
        // Runs the freezer for 10 s with no stop, past the recipe's 8.5 s.
        Type("tap GummyCandies/Step9/MachineDoor", "wait 1.2", "tap GummyCandies/Step9/MachineStartBtn", "wait 10");
        Assert.True(step.Find("freeze").gameObject.activeSelf);
        // At the end of the bar the machine stops itself, and the mould comes out unfrozen.
        Type("wait 4");
        Assert.False(step.Find("freeze").gameObject.activeSelf);
        // The progress slider is back at 0 and the mould shows its unfrozen sprite.
        Assert.Equal(0f, step.Find("UI/progress").GetComponent<Slider>().value);
        Assert.Equal(Art + "8/modle0_gummy0_0", Picture(step, "mold"));
        Assert.Null(GameObject.Find("Canvas/NextBtn"));
        // The second try, stopped in the green, goes on.
        Cook(9, 10);
        Assert.NotNull(GameObject.Find("GummyCandies/Step10"));
        NoErrors();
    }

    [Fact]
    public void TheShovelFillsOnlyFromFreeCandiesAndPassesPouredOnes()
    {
        Start("GummyCandies");
        Cook(0, 12);
        const string items = "GummyCandies/Step12/UI/Belt/ItemBox/";
        var load = GameObject.Find("GummyCandies/Step12/shovel/candies").GetComponent<SpriteRenderer>();
        // Drags the shovel to just below item 4 and then onto it. Item 4 carries a lock, so the
        // shovel stays empty.
        Type("wait 4.3", "down GummyCandies/Step12/shovel", "move " + items + "4/Box/collider 0 -1.5", "move " + items + "4/Box/collider");
        Assert.NotNull(GameObject.Find(items + "4/[LOCK]"));
        Assert.False(load.enabled);
        // Item 5 is free, so the shovel's load appears with item 5's coating sprite.
        Type("move " + items + "5/Box/collider");
        Assert.True(load.enabled);
        Assert.Equal(Art + "11/coating5", load.sprite.name);
        // The poured candy lands under the shovel's head, which takes nothing from it.
        Type("move GummyCandies/Step12/pourOutPos 0 -0.6", "up", "wait 1.6");
        // One pour leaves three children in the pot.
        Assert.Equal(3, GameObject.Find("GummyCandies/Step12/belt/pot").transform.childCount);
        Assert.False(load.enabled);
        Assert.NotNull(GameObject.Find("Canvas/NextBtn"));
        NoErrors();
    }
}

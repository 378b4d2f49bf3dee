/*
 * Plays the chocolate bar factory by feeding scripted pointer commands to Player.Command and
 * checks what the scene shows afterwards. Small builders turn a step and a target into command
 * lines: a bag pour, an arm held in a pot, a Step5 drag, or a row of bites on one piece. Do runs
 * any mix of these lines strictly in order. Enter starts the scene and swaps Step1 for a later
 * step, so a test can begin mid-recipe. CountEatDone attaches counters to the pieces before any
 * bite lands. Assertions compare sprite paths, object presence and log lines, and each test ends
 * with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using CB = ChocolateBar;

/// <summary>The chocolate bar factory, played with the pointer through the player's commands.</summary>
public class ChocolateBarTests : Play
{
    /// <summary>
    /// Tests treat the presence of Canvas/NextBtn as the sign that a step is finished, and this tap
    /// moves on from it.
    /// </summary>
    const string Next = "tap Canvas/NextBtn";
    /// <summary>
    /// The order is shared: Bites(piece, …) and the counters from CountEatDone both index this
    /// array, so done[k] always belongs to Pieces[k].
    /// </summary>
    static readonly string[] Pieces = { "EatLayer_Food", "EatLayer_Food2", "EatLayer_Food3" };
    /// <summary>
    /// Six "x y" offsets in two rows of three, appended to a piece's path in a tap. Bites takes the
    /// first count of them, so Bites(p, 5) leaves out the bottom-right spot.
    /// </summary>
    static readonly string[] BiteSpots = { "-0.55 0.3", "0 0.3", "0.55 0.3", "-0.55 -0.3", "0 -0.3", "0.55 -0.3" };

    /// <summary>
    /// A line that cannot be carried out, such as a tap on an item that has left the screen, throws
    /// out of Do. The flavour-belt assertion expects exactly that ArgumentException.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (string line in lines) Player.Command(line);
    }

    /// <summary>
    /// One bag visit waits 1.5 s, taps that step's bag, waits 3.5 s for the pour, then taps Next.
    /// For example, Bag(7) taps ChocolateBar/Step7/bag.
    /// </summary>
    static string[] Bag(int step) => new[] { "wait 1.5", "tap ChocolateBar/Step" + step + "/bag", "wait 3.5", Next };

    /// <summary>Holds the arm down in the pot, so its ball turns the agitator on, for the given seconds.</summary>
    static string[] Stir(string at, string seconds) =>
        new[] { "wait 1.5", "down ChocolateBar/" + at + "/arm", "move ChocolateBar/" + at + "/pot 0 2", "wait " + seconds, "up", "wait 1" };

    /// <summary>
    /// Presses on a Step5 item, moves the pointer onto the target and releases it there. The target
    /// may carry an "x y" offset, as in "bowl 1 1".
    /// </summary>
    static string[] Drag(string what, string to) => new[] { "down ChocolateBar/Step5/" + what, "move ChocolateBar/Step5/" + to, "up" };

    /// <summary>
    /// Each spot becomes two lines: a tap at that offset and a 1 s wait. Skip counts are therefore
    /// doubled. For example, Bites(0, 6).Skip(10) leaves only the sixth tap and its wait.
    /// </summary>
    static string[] Bites(int piece, int count) =>
        BiteSpots.Take(count).SelectMany(spot => new[] { "tap ChocolateBar/StepEat/food/" + Pieces[piece] + " " + spot, "wait 1" }).ToArray();

    /// <summary>
    /// Returns the sprite path Player.Picture reports. GameObject.Find only sees active objects, so
    /// the path must be showing at that moment.
    /// </summary>
    static string Picture(string path) => Player.Picture(GameObject.Find(path));

    /// <summary>
    /// Looked up again on every use, so after a new Start it always refers to the freshly loaded
    /// scene's root.
    /// </summary>
    static Transform Root => GameObject.Find("ChocolateBar").transform;

    static int[] CountEatDone()
    {
        // The returned array stays live: the handlers keep incrementing it after this method
        // returns, and the test compares it later.
        var done = new int[Pieces.Length];
        for (int i = 0; i < Pieces.Length; i++)
        {
            // Copying i into k gives each handler its own index. Capturing the loop variable
            // instead would leave every handler reading i after the loop, which equals
            // Pieces.Length and lies past the array.
            int k = i;
            // Must be called before any bite, or a piece finished earlier goes uncounted.
            Root.Find("StepEat/food/" + Pieces[i]).GetComponent<TapEat>().onEateDone += () => done[k]++;
        }
        return done;
    }

    /// <summary>Shows one step as GoStep would, without the ones before it.</summary>
    static void Enter(string step)
    {
        Start("ChocolateBar");
        // Step1 is hidden by hand, because Start always opens on it.
        Root.Find("Step1").gameObject.SetActive(false);
        Root.Find(step).gameObject.SetActive(true);
    }

    [Fact]
    public void PlayerMakesTheBarEatsEveryPieceAndGoesBackToTheMap()
    {
        Start("ChocolateBar");
        var game = Object.FindObjectOfType<CB.ChocolateBar>();
        int[] eaten = CountEatDone();

        // Waits 6.5 s before the play button is tapped, then 1.5 s for Step3's bag.
        Do("wait 6.5", "tap ChocolateBar/Step1/UI/playBtn", "wait 1.5");
        Do(Bag(3));
        Do(Stir("Step4", "8.5"));
        // The mixture reaches frame bowl_peanuts5 after 8.5 s of stirring. The mixing test reaches
        // the same frame as 4 s plus 4.5 s in the pot.
        Assert.Equal("image/4chocolate_bar_cut/3-4/bowl_peanuts5", Picture("ChocolateBar/Step4/mixture"));
        Do(Next, "wait 3.5");
        // Step5 takes its items in a fixed order: spoon, milk (dragged, then tapped), glucose
        // syrup, cream. Each is followed by a wait.
        Do(Drag("sugarBelt/SugarSpoon", "bowl"));
        Do("wait 2");
        Do(Drag("sugarBelt/MilkBox", "bowl 1 1"));
        Do("wait 1.5", "tap ChocolateBar/Step5/sugarBelt/MilkBox", "wait 2");
        Do(Drag("sugarBelt/glucose_syrup", "bowl 1 1"));
        Do("wait 3");
        Do(Drag("sugarBelt/CreamSpoon", "bowl"));
        // Step6's button is tapped before its stir.
        Do("wait 2", Next, "wait 1", "tap ChocolateBar/Step6/button");
        Do(Stir("Step6", "10"));
        Assert.Equal("image/4chocolate_bar_cut/5-9/mix1_5", Picture("ChocolateBar/Step6/mixture"));
        Do(Next);
        Do(Bag(7));
        Do("wait 1", "tap ChocolateBar/Step9/button");
        Do(Stir("Step9", "10"));
        Assert.Equal("image/4chocolate_bar_cut/5-9/mix2_5", Picture("ChocolateBar/Step9/mixture"));
        // In Step10 the paper is dragged from the membrane onto the plate.
        Do(Next, "wait 1.5", "down ChocolateBar/Step10/membrane/Papper", "move ChocolateBar/Step10/plate", "up", "wait 1.5", Next);
        Do(Bag(11));
        // Bag(11) ends with Next and Bag(19) follows at once, so that Next is expected to bring up
        // Step19.
        Do(Bag(19));
        Do(Stir("Step20", "10"));
        Assert.Equal("image/4chocolate_bar_cut/20-23/plate2_sauce5", Picture("ChocolateBar/Step20/mixture"));
        // Step21's machine is stopped 8.5 s after starting, which lets the step finish. The freeze
        // test shows that 14 s without a stop starts it over.
        Do(Next, "wait 1", "tap ChocolateBar/Step21/MachineDoor", "wait 1.5", "tap ChocolateBar/Step21/MachineStartBtn",
            "wait 8.5", "tap ChocolateBar/Step21/MachineStartBtn", "wait 2.5", Next, "wait 1.5");
        // Six knife strokes, one along each of Line1 to Line6, each followed by 3.2 s.
        for (int k = 1; k <= 6; k++) Do("down ChocolateBar/Step22/Knife", "move ChocolateBar/Step22/food/Line/Line" + k, "up", "wait 3.2");
        // Picks flavour item 1 from the belt, then taps the box three times, 0.3 s apart, before
        // the stove stir.
        Do(Next, "wait 3.5", "tap ChocolateBar/Step23/UI/sugarBelt/ItemBox/items/1", "wait 1.5",
            "tap ChocolateBar/Step23/box", "wait 0.3", "tap ChocolateBar/Step23/box", "wait 0.3", "tap ChocolateBar/Step23/box");
        Do(Stir("Step23/stoveBelt", "8.5"));
        // chocolate holds the tapped item's name, here "1" from items/1.
        Assert.Equal("1", game.chocolate);
        // The flavour belt has left with the pour: its items are off the screen.
        Assert.Throws<System.ArgumentException>(() => Do("tap ChocolateBar/Step23/UI/sugarBelt/ItemBox/items/3"));
        Assert.Equal("image/4chocolate_bar_cut/24-29/mix/chocolate1_9", Picture("ChocolateBar/Step23/stoveBelt/mixture"));
        Do(Next, "wait 1");
        // Each of the three bars gets a tap and 8.5 s.
        for (int i = 1; i <= 3; i++) Do("tap ChocolateBar/Step25/bar" + i, "wait 8.5");
        Assert.Equal("image/4chocolate_bar_cut/24-29/mix/chocolate1_7", Picture("ChocolateBar/Step25/chocolateInPot"));
        Assert.Equal("image/4chocolate_bar_cut/24-29/flow_chocolate/flow_chocolate1_4", Picture("ChocolateBar/Step25/bar3/chocolate4"));
        Do(Next, "wait 1", "tap ChocolateBar/StepEat/chocalate", "wait 1");
        Assert.Equal("image/4chocolate_bar_cut/24-29/chocolate_bar/chocolate_bar1_0", Player.Picture(Root.Find("StepEat/chocalate").gameObject));
        Assert.Equal("image/4chocolate_bar_cut/24-29/chocolate_bar/chocolate_bar1_1", Picture("ChocolateBar/StepEat/food/EatLayer_Food"));
        // Piece 0 takes all six bites and the others five. The second test shows that five bites
        // are not enough for piece 0.
        Do(Bites(0, 6));
        Do(Bites(1, 5));
        Do(Bites(2, 5));
        Assert.Equal(new[] { 1, 1, 1 }, eaten);
        // Every entry in MenuUI.ingredients must show its tick on the menu by the end of the run.
        Assert.All(Object.FindObjectOfType<MenuUI>().ingredients, i => Assert.NotNull(GameObject.Find("Canvas/Menu/bg/content/" + i + "/tick")));

        Do(Next, "wait 0.5");
        // Next on the eat step loads the Map scene.
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }

    [Fact]
    public void APieceIsDoneOnlyOnceBitesHaveEatenItAndEatingAgainBringsEveryPieceBack()
    {
        Enter("StepEat");
        int[] eaten = CountEatDone();
        Do("wait 1", "tap ChocolateBar/StepEat/chocalate", "wait 1");
        // The piece textures are kept so their pixels can be read later. An alpha of 1 at (80, 60)
        // means that spot is still uneaten.
        var canvases = Pieces.Select(p => Root.Find("StepEat/food/" + p).GetComponent<SpriteRenderer>().sprite.texture).ToArray();
        Do(Bites(0, 1));
        // A bite on the second piece does nothing while the first is being eaten.
        Do("tap ChocolateBar/StepEat/food/EatLayer_Food2", "wait 1");
        // Piece 2's pixel keeps alpha 1, so the tap on it was ignored.
        Assert.Equal(1f, canvases[1].GetPixel(80, 60).a);
        // Skipping two lines drops the first bite, which was already taken, so this is bites two
        // to five. Piece 0 stays unfinished after them.
        Do(Bites(0, 5).Skip(2).ToArray());
        Assert.Equal(new[] { 0, 0, 0 }, eaten);
        // Skip(10) leaves only the sixth bite, and that bite completes piece 0.
        Do(Bites(0, 6).Skip(10).ToArray());
        Assert.Equal(new[] { 1, 0, 0 }, eaten);
        Do(Bites(1, 5));
        Do(Bites(2, 5));
        Assert.Equal(new[] { 1, 1, 1 }, eaten);
        // eatAgain appears once all three pieces are done.
        Assert.True(GameObject.Find("ChocolateBar/StepEat/UI/eatAgain") != null);

        Do("tap ChocolateBar/StepEat/UI/eatAgain", "wait 1");
        // eatAgain restores full alpha on all three textures.
        Assert.All(canvases, c => Assert.Equal(1f, c.GetPixel(80, 60).a));
        Do("tap ChocolateBar/StepEat/chocalate", "wait 1");
        Do(Bites(0, 6));
        // Four bites leave piece 1 unfinished. The Skip(8) below adds the fifth bite, which
        // completes it.
        Do(Bites(1, 4));
        Assert.Equal(new[] { 2, 1, 1 }, eaten);
        Do(Bites(1, 5).Skip(8).ToArray());
        Do(Bites(2, 5));
        Assert.Equal(new[] { 2, 2, 2 }, eaten);
        NoErrors();
    }

    [Fact]
    public void AFreezeStoppedTooLateStartsOverAndTheNextStepComesOutOnce()
    {
        Enter("Step21");
        // Runs the freezer for 10 s without a stop, past the 8.5 s used in the full run.
        Do("wait 1", "tap ChocolateBar/Step21/MachineDoor", "wait 1.5", "tap ChocolateBar/Step21/MachineStartBtn", "wait 10");
        Assert.True(GameObject.Find("ChocolateBar/Step21/freeze") != null);
        Do("wait 4");
        // By 14 s the machine has stopped itself. freeze, statesOk and Next are all gone, so the
        // step has to be repeated.
        Assert.Null(GameObject.Find("ChocolateBar/Step21/freeze"));
        Assert.Null(GameObject.Find("ChocolateBar/Step21/statesOk"));
        Assert.Null(GameObject.Find("Canvas/NextBtn"));

        // The second try is stopped after 8.5 s.
        Do("tap ChocolateBar/Step21/MachineDoor", "wait 1.5", "tap ChocolateBar/Step21/MachineStartBtn", "wait 8.5");
        // The button shows btn_off while the machine runs and btn_on once it is stopped.
        Assert.Equal("image/4chocolate_bar_cut/20-23/btn_off", Picture("ChocolateBar/Step21/MachineStartBtn"));
        Do("tap ChocolateBar/Step21/MachineStartBtn", "wait 2.5");
        Assert.Equal("image/4chocolate_bar_cut/20-23/btn_on", Picture("ChocolateBar/Step21/MachineStartBtn"));
        // Counts the slide-sound lines before Next. Exactly one more after Next shows that
        // Step22's tools come in once.
        int slides = Host.Lines.Count(l => l.Contains("Tools slide in and out"));
        Do(Next, "wait 1.5");
        Assert.Equal(slides + 1, Host.Lines.Count(l => l.Contains("Tools slide in and out")));
        // The knife ends at x = 4.5, checked to two decimal places.
        Assert.Equal(4.5f, GameObject.Find("ChocolateBar/Step22/Knife").transform.position.x, 2);
        NoErrors();
    }

    [Fact]
    public void ABagTappedAgainWhileItPoursPoursOnce()
    {
        // Enter restarts the scene for each bag step, so nothing carries over between them.
        foreach (int step in new[] { 3, 7, 11, 19 })
        {
            Enter("Step" + step);
            Do("wait 1.5");
            // A pour ends with one word of praise.
            int praise = Host.Lines.Count(l => l.StartsWith("[sound] Music/Vo/"));
            // The second tap lands 0.2 s after the first, while the bag is still pouring.
            Do("tap ChocolateBar/Step" + step + "/bag", "wait 0.2", "tap ChocolateBar/Step" + step + "/bag", "wait 3.5");
            Assert.Equal(praise + 1, Host.Lines.Count(l => l.StartsWith("[sound] Music/Vo/")));
            Assert.True(GameObject.Find("Canvas/NextBtn") != null);
        }
        NoErrors();
    }

    [Fact]
    public void MixingRunsOnlyWhileTheArmHoldsTheBallInThePot()
    {
        Enter("Step4");
        // After 4 s in the pot, the pointer moves to offset 0 4, which takes the arm out of the
        // pot.
        Do("wait 1.5", "down ChocolateBar/Step4/arm", "move ChocolateBar/Step4/pot 0 2", "wait 4", "move ChocolateBar/Step4/pot 0 4");
        // The mixture stands at frame 3 after 4 s. Five seconds outside leave it unchanged.
        string paused = Picture("ChocolateBar/Step4/mixture");
        Assert.Equal("image/4chocolate_bar_cut/3-4/bowl_peanuts3", paused);
        Do("wait 5");
        Assert.Equal(paused, Picture("ChocolateBar/Step4/mixture"));
        Assert.Null(GameObject.Find("Canvas/NextBtn"));
        // The peanuts stop falling when the arm leaves the pot.
        Assert.False(GameObject.Find("ChocolateBar/Step4/arm/Particles").GetComponent<Particle2DSystem>().isPlaying);
        // A further 4.5 s in the pot makes 8.5 s in total, the same as Stir("Step4", "8.5"), so
        // the mixture reaches frame 5 and Next appears.
        Do("move ChocolateBar/Step4/pot 0 2", "wait 4.5", "up", "wait 1");
        Assert.Equal("image/4chocolate_bar_cut/3-4/bowl_peanuts5", Picture("ChocolateBar/Step4/mixture"));
        Assert.True(GameObject.Find("Canvas/NextBtn") != null);
        NoErrors();
    }
}

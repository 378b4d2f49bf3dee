/*
 * Drives the RockCandy scene through scripted player commands (waits, taps and down/move/up drags
 * on objects found by hierarchy path), then checks sprites, ticks on the ingredient menu, fields
 * of the RockCandy component and printed log lines. Each step array starts where the one before it
 * leaves the scene, so the arrays only work when typed in recipe order, as ToTheEating does. The
 * helpers look objects up by path, so an object that is renamed, or not yet shown when the command
 * runs, breaks the script.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using RC = RockCandy;

public class RockCandyTests : Play
{
    // What a player types, step by step, from the start of "RockCandy".
    static readonly string[] Intro = { "wait 6", "tap RockCandy/Step1/playBtn" };
    /// <summary>
    /// Picks sugar item 1 from the belt and then taps the box; the item's number later reappears as
    /// the sugarName the game stores.
    /// </summary>
    static readonly string[] Sugar = { "wait 3.5", "tap RockCandy/Step2/UI/sugarBelt/ItemBox/1", "wait 1.1", "tap RockCandy/Step2/box", "wait 2" };
    static readonly string[] Lemon = { "down RockCandy/Step2/plate/lemon", "move RockCandy/Step2/stoveBelt/pot", "up", "wait 0.6",
        "tap RockCandy/Step2/lemon" };
    static readonly string[] Water = { "tap RockCandy/Step2/lemon", "wait 1.5", "down RockCandy/Step2/tap",
        "move RockCandy/Step2/stoveBelt/pot", "up", "wait 3" };
    static readonly string[] Stir = { "tap Canvas/NextBtn", "tap RockCandy/step3/stove/button", "wait 1.5", "down RockCandy/step3/rod",
        "move RockCandy/step3/col", "wait 8.5", "up" };
    static readonly string[] Pour = { "tap Canvas/NextBtn", "wait 6", "down RockCandy/Step4/waterPipe", "move RockCandy/Step4/belt/col",
        "up", "wait 3" };
    static readonly string[] Stick = { "tap Canvas/NextBtn", "wait 3.5", "tap RockCandy/Step5/beltUp/sticks/scrollBar/content/0/frame/1",
        "wait 1.5", "down RockCandy/Step5/stick", "move RockCandy/Step5/beltDown/col", "up", "wait 1.5" };
    /// <summary>
    /// The trailing pair moves the pointer to a point away from col itself; the stirring test uses
    /// the same form to take the rod out of the pot.
    /// </summary>
    static readonly string[] Arm = { "tap Canvas/NextBtn", "wait 5.5", "down RockCandy/Step6/arm", "move RockCandy/Step6/belt/col 0 1.8",
        "up", "wait 1", "tap Canvas/NextBtn" };
    static readonly string[] Poke = { "down RockCandy/Step8/poker", "move RockCandy/Step8/col", "up", "wait 1" };
    static readonly string[] Bite = { "tap RockCandy/Step9/UI/rockCandy", "wait 0.8" };

    /// <summary>
    /// Runs each command in turn, so every wait in the list must pass before the next tap or drag
    /// is sent.
    /// </summary>
    static void Type(params string[] lines)
    {
        foreach (string line in lines) Player.Command(line);
    }

    /// <summary>
    /// Calls with several arrays, such as Type(Intro, Sugar), pick this overload, while a single
    /// array like Type(Poke) is passed straight to the one above.
    /// </summary>
    static void Type(params string[][] parts)
    {
        foreach (string[] lines in parts) Type(lines);
    }

    /// <summary>The recipe up to Step9, with its candy shown.</summary>
    static Image ToTheEating()
    {
        Start("RockCandy");
        Type(Intro, Sugar, Lemon, Water, Stir, Pour, Stick, Arm);
        Type("wait 6", "tap Canvas/NextBtn", "wait 1");
        // Five pokes are what it takes for the crystal to reach full alpha, as the first test
        // checks.
        for (int i = 0; i < 5; i++) Type(Poke);
        Type("wait 0.6", "tap Canvas/NextBtn", "wait 1");
        return Find<Image>("RockCandy/Step9/UI/rockCandy");
    }

    static string Picture(string path) => Player.Picture(GameObject.Find(path));

    /// <summary>
    /// Reads the first child of the MenuUI grandchild whose index is the ingredient's enum value,
    /// so the enum's order must match the order of the menu rows.
    /// </summary>
    static bool Ticked(MenuUI.Ingredient id) =>
        Object.FindObjectOfType<MenuUI>().transform.GetChild(0).GetChild(0).GetChild((int)id).GetChild(0).gameObject.activeSelf;

    /// <summary>
    /// GameObject.Find skips inactive objects, so this is true only while the button is active.
    /// </summary>
    static bool NextShown => GameObject.Find("Canvas/NextBtn") != null;

    [Fact]
    public void PlaysTheRecipeFromTheSugarToTheMap()
    {
        Start("RockCandy");
        var game = Object.FindObjectOfType<RC.RockCandy>();
        Type(Intro);
        Type(Sugar);
        Assert.Equal("image/2rock_candy_cut/2/1", Picture("RockCandy/Step2/box/Icon"));
        Assert.Equal("image/2rock_candy_cut/2/inpot1", Picture("RockCandy/Step2/stoveBelt/sugarInPot"));
        Assert.True(Ticked(MenuUI.Ingredient.sugar400g));
        Type(Lemon);
        // The drag brought the lemon over the pot; only taps give drops.
        Assert.False(Ticked(MenuUI.Ingredient.lemon2drops));
        Type(Water);
        Assert.True(Ticked(MenuUI.Ingredient.lemon2drops));
        Assert.True(Ticked(MenuUI.Ingredient.water400ml));
        Assert.True(NextShown);
        Type(Stir);
        // The chosen sugar reaches the root component only on Next; before that it stays on Step2.
        Assert.Equal("1", game.sugarName);
        Assert.Equal("image/2rock_candy_cut/3/pot_water1_3", Picture("RockCandy/step3/potWater"));
        Assert.True(NextShown);
        Type(Pour);
        Assert.Equal("image/2rock_candy_cut/4/pipe1", Picture("RockCandy/Step4/waterPipe/waterInPipe"));
        Assert.Equal(1, Find<SpriteRenderer>("RockCandy/Step4/belt/waterInBottle").color.a);
        Type(Stick);
        Assert.True(Ticked(MenuUI.Ingredient.stickx1));
        Type(Arm);
        Assert.Equal("1", game.stickName);
        // The first Next turned the hourglass; the second comes only when it has run out.
        var glass = Find<HourGlass>("RockCandy/Step6/hourGlass");
        Assert.False(glass.isFinished);
        Assert.False(NextShown);
        Type("wait 6");
        Assert.True(glass.isFinished);
        Assert.Equal(1, Find<SpriteRenderer>("RockCandy/Step6/belt/rockCandy").color.a);
        Type("tap Canvas/NextBtn", "wait 1");
        Assert.Equal("image/2rock_candy_cut/5/stick/stick1", Picture("RockCandy/Step8/stick"));
        for (int i = 0; i < 5; i++) Type(Poke);
        Assert.Equal(1, Find<SpriteRenderer>("RockCandy/Step8/crystal").color.a, 3);
        Type("wait 0.6", "tap Canvas/NextBtn", "wait 1");
        var candy = Find<Image>("RockCandy/Step9/UI/rockCandy");
        Assert.Equal("image/2rock_candy_cut/6-9/rock_candy/1", candy.overrideSprite.name);
        // Each bite takes 0.2 off the fill, so five bites take it from 1 to 0.
        for (int i = 0; i < 5; i++) Type(Bite);
        Assert.Equal(0, candy.fillAmount, 3);
        Type("tap Canvas/NextBtn");
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }

    [Fact]
    public void ALaterSugarPickReplacesTheFirstAndReachesTheRoot()
    {
        Start("RockCandy");
        Type(Intro);
        Type("wait 3.5", "tap RockCandy/Step2/UI/sugarBelt/ItemBox/1", "wait 1.1", "tap RockCandy/Step2/UI/sugarBelt/ItemBox/3", "wait 1.1");
        Assert.NotNull(GameObject.Find("RockCandy/Step2/UI/sugarBelt/ItemBox/1"));
        // Picking item 3 after item 1 puts item 1 back on the belt and takes item 3 off it.
        Assert.Null(GameObject.Find("RockCandy/Step2/UI/sugarBelt/ItemBox/3"));
        Assert.Equal("image/2rock_candy_cut/2/3", Picture("RockCandy/Step2/box/Icon"));
        // Until Next the choice stays on Step2.
        Assert.Equal("", Object.FindObjectOfType<RC.RockCandy>().sugarName);
        Type("tap RockCandy/Step2/box", "wait 2");
        Type(Lemon, Water);
        Type("tap Canvas/NextBtn", "wait 0.1");
        Assert.Equal("3", Object.FindObjectOfType<RC.RockCandy>().sugarName);
        Assert.Equal("image/2rock_candy_cut/3/pot_water3_0", Picture("RockCandy/step3/potWater"));
        NoErrors();
    }

    [Fact]
    public void StirringCountsOnlyWhileTheRodIsInThePot()
    {
        Start("RockCandy");
        Type(Intro, Sugar, Lemon, Water);
        // After four seconds in the pot the rod is moved away, and the three seconds spent outside
        // must not move the water on.
        Type("tap Canvas/NextBtn", "tap RockCandy/step3/stove/button", "wait 1.5", "down RockCandy/step3/rod",
            "move RockCandy/step3/col", "wait 4", "move RockCandy/step3/col 0 2.5", "wait 3");
        Assert.Equal("image/2rock_candy_cut/3/pot_water1_1", Picture("RockCandy/step3/potWater"));
        Assert.False(NextShown);
        // Another 4.2 seconds in the pot add up with the first four and bring the water to its
        // last frame, so Next appears.
        Type("up", "down RockCandy/step3/rod", "move RockCandy/step3/col", "wait 4.2");
        Assert.Equal("image/2rock_candy_cut/3/pot_water1_3", Picture("RockCandy/step3/potWater"));
        Assert.True(NextShown);
        NoErrors();
    }

    [Fact]
    public void BitesDuringABiteAreDroppedAndEatAgainRefillsTheCandy()
    {
        Image candy = ToTheEating();
        // The second tap arrives while the first bite is still running, so only one bite counts
        // and the fill goes from 1 to 0.8.
        Type("tap RockCandy/Step9/UI/rockCandy", "tap RockCandy/Step9/UI/rockCandy", "wait 0.8");
        Assert.Equal(0.8f, candy.fillAmount, 3);
        for (int i = 0; i < 4; i++) Type(Bite);
        Assert.Equal(0, candy.fillAmount, 3);
        Assert.True(NextShown);
        // EatAgain fills the candy back to 1 and hides itself, and bites then count down from
        // there again.
        Type("tap RockCandy/Step9/UI/EatAgain", "wait 0.8");
        Assert.Equal(1, candy.fillAmount, 3);
        Assert.Null(GameObject.Find("RockCandy/Step9/UI/EatAgain"));
        Type(Bite);
        Assert.Equal(0.8f, candy.fillAmount, 3);
        Type("tap Canvas/NextBtn");
        Assert.True(Printed("[scene] Map"));
        NoErrors();
    }
}

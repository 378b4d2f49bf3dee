/*
 * Checks that the Loading scene plays its intro, with smog, cake and letters animating, and then
 * moves to Home with the loading music.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void LoadingPlaysTheIntroThenLoadsHome()
    {
        Start("Loading");
        var intro = Object.FindObjectOfType<loading>();
        // After three seconds the smog already has a sprite and the cake is shown.
        Host.Run(3f);
        Assert.NotNull(intro.animSmog.GetComponent<Image>().overrideSprite);
        Assert.True(intro.imgCake.gameObject.activeSelf);
        // The letters' images are kept: the scene load destroys their objects.
        var letters = intro.animLetter.Select(l => l.GetComponent<Image>()).ToArray();
        Assert.True(WaitFor("[scene] Home", 10));
        Assert.All(letters, l => Assert.NotNull(l.overrideSprite));
        Assert.True(Printed("[scene] Home"));
        Assert.True(Printed("[sound] Music/Sounds/loading"));
        NoErrors();
    }
}

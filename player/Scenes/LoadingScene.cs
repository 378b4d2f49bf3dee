using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Loading": the pop and smog frame animations, the hidden cake, and the nine letters the cake's
/// swings reveal, driven by the loading component.
/// </summary>
public static class LoadingScene
{
    public static void Build()
    {
        Scenes.MainCamera();
        RectTransform canvas = Scenes.Canvas();
        var intro = Scenes.Make("Loading", canvas, Vector3.zero, typeof(RectTransform), typeof(loading)).GetComponent<loading>();
        intro.animPop = Frames("Pop", canvas, new Vector2(0, 0), "pop", 6, true);
        intro.animSmog = Frames("Smog", canvas, new Vector2(0, -100), "smog", 10, false);
        intro.imgCake = Scenes.Ui("Cake", canvas, new Vector2(0, 50), new Vector2(300, 300)).GetComponent<Image>();
        intro.imgCake.sprite = Resources.Load<Sprite>("image/loading/cake");
        intro.imgCake.gameObject.SetActive(false);
        intro.animLetter = Enumerable.Range(0, 9)
            .Select(i => Frames("Letter" + i, canvas, new Vector2(-320 + 80 * i, -250), "letter" + i + "_", 3, true)).ToArray();
    }

    /// <summary>A frame animation over count placeholder pictures image/loading/NAME0..</summary>
    static SerizalFrameAnimation Frames(string name, Transform parent, Vector2 position, string picture, int count, bool loop)
    {
        var go = Scenes.Ui(name, parent, position, new Vector2(100, 100), typeof(SerizalFrameAnimation));
        var anim = go.GetComponent<SerizalFrameAnimation>();
        anim.isLoop = loop;
        anim.sprites = Enumerable.Range(0, count).Select(i => Resources.Load<Sprite>("image/loading/" + picture + i)).ToArray();
        return anim;
    }
}

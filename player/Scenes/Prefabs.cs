using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("Prefabs/Lock", Lock);
    }

    /// <summary>The padlock ClickHandle lays over a locked item.</summary>
    static GameObject Lock()
    {
        GameObject go = Scenes.Ui("Lock", null, Vector2.zero, new Vector2(60, 60));
        go.GetComponent<Image>().sprite = Resources.Load<Sprite>("image/common/lock");
        return go;
    }
}

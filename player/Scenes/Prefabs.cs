using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("Particle/Prefab/Bit", Bit);
        Host.RegisterPrefab("Prefabs/Lock", Lock);
    }

    /// <summary>The crumbs of a bite; the art is missing, so they show nothing.</summary>
    public static GameObject Bit()
    {
        var go = new GameObject("Bit");
        go.AddComponent<Particle2DSystem>();
        return go;
    }

    /// <summary>The lock overlay a locked item shows.</summary>
    public static GameObject Lock()
    {
        var go = new GameObject("Lock", typeof(RectTransform));
        go.AddComponent<Image>().sprite = Resources.Load<Sprite>("image/common/lock");
        return go;
    }
}

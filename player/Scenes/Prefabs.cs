using UnityEngine;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        // The overlay ClickHandle.ShowLock puts on a locked item.
        Host.RegisterPrefab("Prefabs/Lock", () => Scenes.Ui("Lock", null, Vector2.zero, new Vector2(60, 60)));
    }
}

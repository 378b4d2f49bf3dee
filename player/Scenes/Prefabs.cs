using UnityEngine;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Host.RegisterPrefab("Prefabs/Lock", Lock);
    }

    /// <summary>"Prefabs/Lock": the overlay a ClickHandle puts on a locked item.</summary>
    public static GameObject Lock() => Scenes.Ui("Lock", null, Vector2.zero, new Vector2(60, 60));
}

using UnityEngine;

/// <summary>
/// The prefabs the scripts load from Resources by path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
    }
}

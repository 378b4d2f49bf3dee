using UnityEngine;

/// <summary>
/// "ChocolateBar": not built yet; only the camera.
/// </summary>
public static class ChocolateBarScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

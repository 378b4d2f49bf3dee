using UnityEngine;

/// <summary>
/// "Home": not built yet; only the camera.
/// </summary>
public static class HomeScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

using UnityEngine;

/// <summary>
/// "Pretzel": not built yet; only the camera.
/// </summary>
public static class PretzelScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

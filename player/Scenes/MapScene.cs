using UnityEngine;

/// <summary>
/// "Map": not built yet; only the camera.
/// </summary>
public static class MapScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

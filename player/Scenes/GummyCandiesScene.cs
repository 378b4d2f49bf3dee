using UnityEngine;

/// <summary>
/// "GummyCandies": not built yet; only the camera.
/// </summary>
public static class GummyCandiesScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

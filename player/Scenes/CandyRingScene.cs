using UnityEngine;

/// <summary>
/// "CandyRing": not built yet; only the camera.
/// </summary>
public static class CandyRingScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

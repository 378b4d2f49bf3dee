using UnityEngine;

/// <summary>
/// "RockCandy": not built yet; only the camera.
/// </summary>
public static class RockCandyScene
{
    public static void Build()
    {
        Scenes.MainCamera();
    }
}

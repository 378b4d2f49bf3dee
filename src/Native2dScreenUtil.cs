using UnityEngine;

/// <summary>
/// The size of the screen in world units, as the orthographic main camera sees it.
/// </summary>
public static class Native2dScreenUtil
{
    public static float GetScreenHeight()
    {
        return Camera.main.orthographicSize * 2;
    }

    public static float GetScreenWidth()
    {
        return GetScreenHeight() * Screen.width / Screen.height;
    }
}

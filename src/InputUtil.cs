using UnityEngine.EventSystems;

public static class InputUtil
{
    /// <summary>
    /// True when the pointer is over a UI element that takes touches.
    /// </summary>
    public static bool CheckMouseOnUI()
    {
        EventSystem eventSystem = EventSystem.current;
        return eventSystem != null && eventSystem.IsPointerOverGameObject();
    }
}

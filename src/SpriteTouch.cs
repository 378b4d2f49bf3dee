using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tap events of a sprite's collider: pressing on it raises onDown, releasing raises onUp, and
/// releasing over it raises onClick. It listens to the collider itself, so it works while the
/// EventSystem is locked.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();
    public UnityEvent onUp = new UnityEvent();
    public UnityEvent onClick = new UnityEvent();

    private bool _pressed;

    void OnMouseDown()
    {
        _pressed = enabled;
        if (!enabled)
        {
            return;
        }
        onDown.Invoke();
    }

    void OnMouseUp()
    {
        if (!_pressed)
        {
            return;
        }
        onUp.Invoke();
    }

    /// <summary>
    /// Sent after OnMouseUp; a press that began while touch was off is no click.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (enabled && _pressed)
        {
            onClick.Invoke();
        }
    }

    void OnDisable()
    {
        _pressed = false;
    }
}

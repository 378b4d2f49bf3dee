using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI element with the pointer through the EventSystem; OnEndDrag may also be called by
/// code to drop it at once.
/// </summary>
public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// The point tested against drop colliders; this element when left empty.
    /// </summary>
    public Transform triggerPos;

    public bool isDragging { get; private set; }

    private Vector3 _offset;

    void Awake()
    {
        if (triggerPos == null)
        {
            triggerPos = transform;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
        {
            return;
        }
        isDragging = true;
        // Measured from where the press began, so the element keeps its place under the finger.
        _offset = transform.position - PointerWorld(eventData.pressPosition);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
        {
            return;
        }
        transform.position = PointerWorld(eventData.position) + _offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
    }

    private Vector3 PointerWorld(Vector2 screen)
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(screen);
        return new Vector3(world.x, world.y, transform.position.z);
    }
}

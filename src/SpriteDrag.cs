using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drags a sprite with the pointer: pressing on its collider picks it up, the drag target follows
/// the pointer, and releasing drops it. While dragging, the object is sent OnHover with the
/// colliders under triggerPos each frame, and OnHoverOut once they are left.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    /// <summary>
    /// The transform that moves; this object when left empty.
    /// </summary>
    public Transform dragTarget;
    /// <summary>
    /// The point tested against other colliders; the drag target when left empty.
    /// </summary>
    public Transform triggerPos;

    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    public bool isDragging { get; private set; }

    private Vector3 _offset;
    private bool _hovering;

    void Awake()
    {
        if (dragTarget == null)
        {
            dragTarget = transform;
        }
        if (triggerPos == null)
        {
            triggerPos = dragTarget;
        }
    }

    void OnMouseDown()
    {
        if (!enabled)
        {
            return;
        }
        if (OnPrevBeginDragAction != null)
        {
            OnPrevBeginDragAction(this);
        }
        _offset = dragTarget.position - PointerWorld();
        isDragging = true;
        _hovering = false;
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void OnMouseDrag()
    {
        if (!isDragging)
        {
            return;
        }
        Vector3 pos = PointerWorld() + _offset;
        dragTarget.position = new Vector3(pos.x, pos.y, dragTarget.position.z);
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
        if (!isDragging)
        {
            return;
        }
        Collider2D[] cols = Physics2D.OverlapPointAll(triggerPos.position)
            .Where(c => !c.transform.IsChildOf(dragTarget) && !c.transform.IsChildOf(transform)).ToArray();
        if (cols.Length > 0)
        {
            _hovering = true;
            gameObject.SendMessage("OnHover", cols, SendMessageOptions.DontRequireReceiver);
        }
        else if (_hovering)
        {
            _hovering = false;
            gameObject.SendMessage("OnHoverOut", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseUp()
    {
        if (!isDragging)
        {
            return;
        }
        isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    /// <summary>
    /// Turning the drag off drops what is held at once, without the end event.
    /// </summary>
    void OnDisable()
    {
        isDragging = false;
    }

    private Vector3 PointerWorld()
    {
        Vector3 world = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector3(world.x, world.y, dragTarget.position.z);
    }
}

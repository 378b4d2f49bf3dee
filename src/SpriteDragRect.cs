/*
 * Keeps a dragged sprite inside the rectangle spanned by two corner markers. On each OnDragAction
 * from SpriteDrag it accepts the new position when it lies inside, and otherwise moves the target
 * back to the last accepted position.
 */
using UnityEngine;

public class SpriteDragRect : MonoBehaviour {

    SpriteDrag m_Drag;
    public Transform leftBottom;
    public Transform rightTop;
    public Vector2 dragSizeOffset = Vector2.zero;
    public bool ignoreDragSize = true;
	// Use this for initialization
	void Start () {
        m_Drag = GetComponent<SpriteDrag>();
        m_Drag.OnDragAction += OnDragAction;
    }

    /// <summary>
    /// The last position found inside the bounds. It starts at zero, so leaving the bounds before
    /// any accepted move snaps the target to the origin.
    /// </summary>
    Vector3 prePos = Vector3.zero;
    void OnDragAction(SpriteDrag obj)
    {
        if (leftBottom && rightTop)
        {
            Rect r = new Rect(leftBottom.position, rightTop.position - leftBottom.position);
            if (!ignoreDragSize)
            {
                SpriteRenderer sprite = GetComponent<SpriteRenderer>();
                Vector2 size = Vector2.zero;
                if (sprite != null)
                {
                    // Divides the texture rect size by 100 and adds the offset. The rectangle is
                    // then shrunk by half of this size on each side, so the whole sprite stays
                    // inside, not just its centre.
                    size = sprite.sprite.textureRect.size / 100;
                    size += dragSizeOffset;
                }
                r = new Rect(leftBottom.position + (Vector3)size / 2, rightTop.position - leftBottom.position - (Vector3)size);
            }
            if (r.Contains(m_Drag.dragTarget.position))
            {
                prePos = m_Drag.dragTarget.position;
            }
            else
            {
                m_Drag.dragTarget.position = prePos;
            }
        }
    }
}

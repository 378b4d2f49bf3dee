/*
 * Keeps a dragged sprite on the line segment between two marker transforms. Start subscribes to
 * SpriteDrag's OnDragAction, and each event clamps the drag target along the segment's dominant
 * axis. The other coordinate is then placed on the line by linear interpolation.
 */
using UnityEngine;

public class SpriteDragLine : MonoBehaviour {

    SpriteDrag m_Drag;
    public Transform dragStartPos;
    public Transform dragEndPos;
	// Use this for initialization
	void Start () {
        m_Drag = GetComponent<SpriteDrag>();
        m_Drag.OnDragAction += OnDragAction;
    }

    void OnDragAction(SpriteDrag obj)
    {
        if (dragStartPos && dragEndPos)
        {
            Vector3 pos = m_Drag.dragTarget.position;
            // The axis with the larger extent drives the clamp, which keeps the slope division
            // well conditioned.
            if (Mathf.Abs(dragStartPos.position.y - dragEndPos.position.y) > Mathf.Abs(dragStartPos.position.x - dragEndPos.position.x))
            {
                // Orders the ends so that Clamp gets a valid minimum and maximum. When the values
                // are equal, both choices pick dragEndPos and the span is zero.
                Transform startPos = dragStartPos.position.y < dragEndPos.position.y ? dragStartPos : dragEndPos;
                Transform endPos = dragStartPos.position.y > dragEndPos.position.y ? dragStartPos : dragEndPos;
                float y = Mathf.Clamp(m_Drag.dragTarget.position.y, startPos.position.y, endPos.position.y);
                // A zero span skips the interpolation and keeps the current x.
                if (endPos.position.y - startPos.position.y != 0)
                {
                    // For a start of (0,0) and an end of (2,4), a y of 5 clamps to 4 and gives x =
                    // 2. A y of 1 gives x = 0.5.
                    pos.x = (endPos.position.x - startPos.position.x) * (y - startPos.position.y) / (endPos.position.y - startPos.position.y) + startPos.position.x;
                }
                pos.y = y;
                m_Drag.dragTarget.position = pos;
            }
            else
            {
                Transform startPos = dragStartPos.position.x < dragEndPos.position.x ? dragStartPos : dragEndPos;
                Transform endPos = dragStartPos.position.x > dragEndPos.position.x ? dragStartPos : dragEndPos;
                float x = Mathf.Clamp(m_Drag.dragTarget.position.x, startPos.position.x, endPos.position.x);
                if (endPos.position.x - startPos.position.x != 0)
                {
                    pos.y = (endPos.position.y - startPos.position.y) * (x - startPos.position.x) / (endPos.position.x - startPos.position.x) + startPos.position.y;
                }
                pos.x = x;
                m_Drag.dragTarget.position = pos;
            }
        }
    }
}

/*
 * Lets the player drag, pinch-scale and twist-rotate the 2D collider under the pointer. Mouse-down
 * picks a target with a point raycast, highlights it and records the grab offset. Dragging starts
 * only after the pointer moves past dragSensitivity pixels, and release undoes the highlight and
 * restores the target's original z. While two touches are down, Update scales the target by the
 * change in their distance and rotates it by the change in their angle. The static usefull flag
 * and dragRect are shared by every instance.
 */
using UnityEngine;

public class DragAndScale : MonoBehaviour
{
    /// <summary>
    /// A world-space z offset equal to the camera's near clip distance, added to every dragged
    /// position.
    /// </summary>
    private Vector3 posZ = Vector3.zero;
    /// <summary>
    /// Keeps only the target's z from selection. On release its x and y are refilled from the
    /// target, so the object keeps its dragged position but returns to its original depth.
    /// </summary>
    private Vector3 originPosZ = Vector3.zero;
    private Vector3 distanceXYZ = Vector3.zero;
    private Vector3 lastPosition = Vector3.zero;
    private float distance;
    private float scaleDelta;
    private bool dragable;
    private Transform target;

    public Camera renderCamera;
    public float scaleSensitivity = 100f;
    public float dragSensitivity = 10f;
    public float scaleUnit = 0.1f;

    public static bool usefull = true;

    public static RectTransform dragRect;
    private Vector3[] corners = new Vector3[4];

    void Awake()
    {
        if (renderCamera == null)
        {
            renderCamera = Camera.main;
        }

        posZ.z = renderCamera.nearClipPlane;
    }

    void Selected(Transform selected)
    {
        target = selected;
        // Grab offset with z cleared, so the object keeps the same spot under the pointer instead
        // of snapping its pivot there. For example, an object at (1,1) grabbed at (1.5,1) gives an
        // offset of (0.5,0); the pointer at (3,2) then places the object at (2.5,2).
        distanceXYZ = renderCamera.ScreenToWorldPoint(Input.mousePosition) - target.position;
        distanceXYZ.z = 0;
        originPosZ = target.position;
        originPosZ.x = 0;
        originPosZ.y = 0;

        SpriteRenderer spriteRenderer = selected.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            Color spriteRendererColor = spriteRenderer.color;
            spriteRendererColor.a = 0.8f;
            spriteRenderer.color = spriteRendererColor;
        }

        // Grows by 0.03 as a highlight. Unselected subtracts the same amount, even if a pinch
        // changed the scale in between.
        Vector3 targetScale = selected.localScale;
        targetScale.x += 0.03f;
        targetScale.y += 0.03f;
        selected.localScale = targetScale;
    }

    void Unselected(Transform selected)
    {
        distanceXYZ = Vector3.zero;
        originPosZ.x = target.position.x;
        originPosZ.y = target.position.y;
        selected.position = originPosZ;

        //reset the state of current selected one
        SpriteRenderer spriteRenderer = selected.GetComponent<SpriteRenderer>();

        if (spriteRenderer != null)
        {
            Color spriteRendererColor = spriteRenderer.color;
            spriteRendererColor.a = 1.0f;
            spriteRenderer.color = spriteRendererColor;
        }

        //scaling delta
        Vector3 targetScale = selected.localScale;
        targetScale.x -= 0.03f;
        targetScale.y -= 0.03f;
        selected.localScale = targetScale;
    }

    // Update is called once per frame
    void Update()
    {
        if (usefull == false)
        {
            return;
        }

        if (renderCamera == null)
        {
            renderCamera = Camera.main;
        }

        if (Input.GetMouseButtonDown(0))
        {
            Vector3 clickPos = renderCamera.ScreenToWorldPoint(Input.mousePosition);
            if (dragRect != null)
            {
                dragRect.GetWorldCorners(corners);
                // GetWorldCorners puts the bottom-left corner at index 0 and the top-right at
                // index 2; clicks on or outside those edges are ignored.
                if (clickPos.x <= corners[0].x || clickPos.x >= corners[2].x || clickPos.y <= corners[0].y || clickPos.y >= corners[2].y)
                {
                    return;
                }
            }
                

            lastPosition = Input.mousePosition;
            // A zero direction makes the raycast a point test at the clicked world position.
            RaycastHit2D hit = Physics2D.Raycast(renderCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit.collider != null)
            {
                Selected(hit.collider.transform);
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragable = false;
            lastPosition = Vector3.zero;
            if (target != null)
            {
                Unselected(target);
                target = null;
            }
        }

        if (target == null)
        {
            return;
        }

        if (Input.touchCount < 2)
        {
            if (dragable)
            {
                if (dragRect == null)
                {
                    // When no bounds are set, the first drag uses the object named "Canvas" as the
                    // drag bounds.
                    dragRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
                }

                Vector3 hitPosition = renderCamera.ScreenToWorldPoint(Input.mousePosition);
                if (dragRect != null)
                {
                    dragRect.GetWorldCorners(corners);

                    if (hitPosition.x > corners[0].x && hitPosition.x < corners[2].x && hitPosition.y > corners[0].y && hitPosition.y < corners[2].y)
                    {
                        hitPosition -= distanceXYZ;
                        target.position = hitPosition + posZ;
                    }
                    else
                    {
                        // Dragging outside the rect destroys the object. target is cleared, so the
                        // mouse-up branch skips Unselected.
                        Destroy(target.gameObject);
                        target = null;
                    }
                }
                else
                {
                    target.position = hitPosition + posZ;
                }
            }
            else
            {
                float dragDistance = Vector3.Distance(lastPosition, Input.mousePosition);
                // lastPosition is zeroed on release, and the magnitude check keeps that zero from
                // counting as a start point. With the default of 10, moving 11 pixels from the
                // press point starts the drag.
                if (lastPosition.magnitude > 2
                       && dragDistance > dragSensitivity)
                {
                    dragable = true;
                }
            }
        }

        if (Input.touchCount >= 2)
        {
            float newDistance = Vector3.Distance(Input.touches[0].position, Input.touches[1].position);
            // A distance within (-1, 1] counts as unset, so the first two-touch frame only records
            // a baseline.
            if (distance <= 1 && distance > -1)
            {
                distance = newDistance;
            }
            else if (newDistance - distance > scaleSensitivity)
            {
                // A change past scaleSensitivity moves scaleDelta by scaleUnit and sets a new
                // baseline; a smaller change resets scaleDelta to 0. With the defaults, going from
                // a baseline of 200 to fingers 320 apart gives 0.1, a scale of ×1.1 and a new
                // baseline of 320. A next frame at 330 gives 0 and no change.
                scaleDelta += scaleUnit;
                distance = newDistance;
            }
            else if (newDistance - distance < -scaleSensitivity)
            {
                scaleDelta -= scaleUnit;
                distance = newDistance;
            }
            else
            {
                scaleDelta = 0;
            }

            // Growth stops above an x scale of 2.5 and shrinking stops below 0.3. A single step
            // can still cross those limits, for example 2.4 × 1.1 = 2.64.
            if (target.localScale.x > 2.5f && scaleDelta > 0 || target.localScale.x < 0.3f && scaleDelta < 0)
            {

            }
            else
            {
                target.localScale = target.localScale * (1.0f + scaleDelta);
            }
        }
        else
        {
            scaleDelta = 0;
            // Resetting distance makes the next pinch start from a fresh baseline.
            distance = 0;
        }

        if (Input.touchCount >= 2)
        {
            if (Input.touches[0].phase == TouchPhase.Moved
                   || Input.touches[1].phase == TouchPhase.Moved)
            {
                Vector2 currentDirction = Input.touches[1].position - Input.touches[0].position;
                // Compares the current finger-to-finger vector with that vector after adding each
                // touch's frame delta.
                Vector2 nextDirection = (Input.touches[1].position + Input.touches[1].deltaPosition)
                        - (Input.touches[0].position + Input.touches[0].deltaPosition);
                if (!nextDirection.Equals(Vector2.zero))
                {
                    float angle = GetAngle(new Vector3(currentDirction.x,
                        currentDirction.y, 0), new Vector3(nextDirection.x,
                        nextDirection.y, 0));

                    Debug.Log("angle: " + angle);

                    target.Rotate(new Vector3(0, 0, angle));
                }
            }
        }

    }

    /// <summary>
    /// Takes the unsigned angle and gives it the sign of the cross product's z. For example,
    /// a=(1,0,0) and b=(0,1,0) give +90 (counterclockwise); Mathf.Sign returns 1 for zero.
    /// </summary>
    private float GetAngle(Vector3 a, Vector3 b)
    {
        Vector3 axis = new Vector3(0, 0, 1);
        float angle = Vector3.Angle(a, b);
        float sign = Mathf.Sign(Vector3.Dot(axis.normalized,
                Vector3.Cross(a.normalized, b.normalized)));
        return angle * sign;
    }


}

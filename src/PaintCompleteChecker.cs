using UnityEngine;

/// <summary>
/// Tells how much of its rect has been drawn over: the rect is split into a grid of cells, a draw
/// marks the cells whose centre lies under the brush, and Progress is the share marked (0 to 1).
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridSize = 20;
    /// <summary>
    /// Brush radius in the rect's own units (canvas pixels on a UI rect), as the painter's brush.
    /// </summary>
    public float brushRadius = 30f;

    private bool[] _marked;
    private int _count;

    public float Progress
    {
        get { return _marked == null ? 0f : _count / (float)_marked.Length; }
    }

    public void Reset()
    {
        _marked = new bool[gridSize * gridSize];
        _count = 0;
    }

    /// <summary>
    /// Marks the cells under the brush at screenPos.
    /// </summary>
    public void ClickDraw(Vector3 screenPos)
    {
        if (_marked == null)
        {
            Reset();
        }
        Rect area = Area();
        Vector3 local = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
        for (int y = 0; y < gridSize; y++)
        {
            for (int x = 0; x < gridSize; x++)
            {
                float dx = area.x + (x + 0.5f) * area.width / gridSize - local.x;
                float dy = area.y + (y + 0.5f) * area.height / gridSize - local.y;
                int i = y * gridSize + x;
                if (!_marked[i] && dx * dx + dy * dy <= brushRadius * brushRadius)
                {
                    _marked[i] = true;
                    _count++;
                }
            }
        }
    }

    private Rect Area()
    {
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            return rect.rect;
        }
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null)
        {
            Bounds b = sr.sprite.bounds;
            return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
        }
        return new Rect(-0.5f, -0.5f, 1, 1);
    }
}

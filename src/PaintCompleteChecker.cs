using UnityEngine;

/// <summary>
/// Tells how much of its rect has been drawn over: the rect is split into a grid of cells, a draw
/// marks the cells under the brush, and Progress is the share marked (0 to 1).
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
    public int gridSize = 20;
    /// <summary>
    /// Brush radius as a share of the rect's width.
    /// </summary>
    public float brushRadius = 0.08f;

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
    /// Marks the cells under the brush at screenPos; with isReverse it unmarks them.
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, bool isReverse = false)
    {
        if (_marked == null)
        {
            Reset();
        }
        Rect area = Area();
        Vector3 world = (camera == null ? Camera.main : camera).ScreenToWorldPoint(screenPos);
        Vector3 local = transform.InverseTransformPoint(world);
        float u = (local.x - area.x) / area.width, v = (local.y - area.y) / area.height;
        for (int y = 0; y < gridSize; y++)
        {
            for (int x = 0; x < gridSize; x++)
            {
                float cu = (x + 0.5f) / gridSize, cv = (y + 0.5f) / gridSize;
                if ((cu - u) * (cu - u) + (cv - v) * (cv - v) > brushRadius * brushRadius)
                {
                    continue;
                }
                int i = y * gridSize + x;
                if (_marked[i] == isReverse)
                {
                    _marked[i] = !isReverse;
                    _count += isReverse ? -1 : 1;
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

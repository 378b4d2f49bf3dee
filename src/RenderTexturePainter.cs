using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paints or erases a pixel canvas made from sourceTexture at the pointer, and shows the canvas on
/// its SpriteRenderer or RawImage. Erasing makes pixels transparent (eating); painting brings the
/// source back.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
    /// <summary>
    /// Brush radius in canvas pixels is penRadius * brushScale.
    /// </summary>
    public float brushScale = 1f;
    public float penRadius = 30f;
    public bool isErase = true;
    public int canvasWidth;
    public int canvasHeight;

    private Texture _source;
    private Texture2D _canvas;
    private Vector2? _last;

    public Texture sourceTexture
    {
        get { return _source; }
        set
        {
            _source = value;
            Init();
        }
    }

    /// <summary>
    /// Makes the canvas from the source, at canvasWidth x canvasHeight when they are set.
    /// </summary>
    public void Init()
    {
        if (_source == null)
        {
            return;
        }
        int w = canvasWidth > 0 ? canvasWidth : _source.width;
        int h = canvasHeight > 0 ? canvasHeight : _source.height;
        _canvas = new Texture2D(w, h, TextureFormat.ARGB32, false);
        _canvas.name = _source.name;
        ResetCanvas();
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = Sprite.Create(_canvas, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
        }
        RawImage raw = GetComponent<RawImage>();
        if (raw != null)
        {
            raw.texture = _canvas;
        }
    }

    private Color Source(int x, int y)
    {
        Texture2D tex = _source as Texture2D;
        if (tex == null)
        {
            return Color.white;
        }
        return tex.GetPixel(x * tex.width / _canvas.width, y * tex.height / _canvas.height);
    }

    /// <summary>
    /// Puts the whole source picture back.
    /// </summary>
    public void ResetCanvas()
    {
        if (_canvas == null)
        {
            return;
        }
        for (int y = 0; y < _canvas.height; y++)
        {
            for (int x = 0; x < _canvas.width; x++)
            {
                _canvas.SetPixel(x, y, Source(x, y));
            }
        }
        _canvas.Apply();
    }

    /// <summary>
    /// Clears every pixel.
    /// </summary>
    public void ClearCanvas()
    {
        if (_canvas == null)
        {
            return;
        }
        for (int y = 0; y < _canvas.height; y++)
        {
            for (int x = 0; x < _canvas.width; x++)
            {
                _canvas.SetPixel(x, y, Color.clear);
            }
        }
        _canvas.Apply();
    }

    /// <summary>
    /// Finishes the picture in the current mode: all erased, or all painted.
    /// </summary>
    public void ShowScribbleComplete()
    {
        if (isErase)
        {
            ClearCanvas();
        }
        else
        {
            ResetCanvas();
        }
    }

    /// <summary>
    /// Paints or erases a round stroke from the last point of this stroke to screenPos.
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera = null, Texture pen = null, float penScale = 1f, Material drawMat = null, RenderTexture rt = null)
    {
        if (_canvas == null)
        {
            return;
        }
        Vector2 p = ToCanvas(screenPos, camera == null ? Camera.main : camera);
        Vector2 from = _last ?? p;
        float radius = penRadius * penScale;
        int steps = Mathf.CeilToInt(Vector2.Distance(from, p) / Mathf.Max(1f, radius / 2)) + 1;
        for (int i = 0; i < steps; i++)
        {
            Stamp(from + (p - from) * (steps == 1 ? 1 : i / (float)(steps - 1)), radius);
        }
        _last = p;
        _canvas.Apply();
    }

    public void EndDraw()
    {
        _last = null;
    }

    private Vector2 ToCanvas(Vector3 screenPos, Camera camera)
    {
        Vector3 local = transform.InverseTransformPoint(camera.ScreenToWorldPoint(screenPos));
        RectTransform rect = transform as RectTransform;
        if (rect != null)
        {
            Rect r = rect.rect;
            return new Vector2((local.x - r.x) / r.width * _canvas.width, (local.y - r.y) / r.height * _canvas.height);
        }
        return new Vector2(local.x * 100 + _canvas.width / 2f, local.y * 100 + _canvas.height / 2f);
    }

    private void Stamp(Vector2 center, float radius)
    {
        int x0 = Mathf.FloorToInt(center.x - radius), x1 = Mathf.CeilToInt(center.x + radius);
        int y0 = Mathf.FloorToInt(center.y - radius), y1 = Mathf.CeilToInt(center.y + radius);
        for (int y = Mathf.Max(0, y0); y <= Mathf.Min(_canvas.height - 1, y1); y++)
        {
            for (int x = Mathf.Max(0, x0); x <= Mathf.Min(_canvas.width - 1, x1); x++)
            {
                if ((x - center.x) * (x - center.x) + (y - center.y) * (y - center.y) <= radius * radius)
                {
                    _canvas.SetPixel(x, y, isErase ? Color.clear : Source(x, y));
                }
            }
        }
    }
}

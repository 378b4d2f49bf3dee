/*
 * Renders chosen transforms through a camera and reads a rectangle of the result into a Texture2D.
 * The targets are moved temporarily onto the layer named "ScreenShot" and then restored. The
 * texture is handed to the configured sprite renderers and painters, and each output is scaled on
 * the first capture only. The rectangle comes from two child markers of a zone object or from a
 * size around this object. A second use counts the visible pixels in a capture against the first
 * count stored under a key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Start also runs in the editor, so the inspector list is copied there too.
/// </summary>
[ExecuteInEditMode]

public class ScreenCaptureRect : MonoBehaviour
{
    /// <summary>
    /// This offset is added in screen pixels after the rect is centred.
    /// </summary>
    public Vector2 captureOffset = Vector2.zero;
    /// <summary>
    /// In world units; it is multiplied by 100 to get pixels, so 0.5 becomes a 50-pixel rect.
    /// </summary>
    public Vector2 captureSize = new Vector2(0.5f, 0.5f);
    public Camera renderCamera;
    public string screenShotLayer = "ScreenShot";
    public GameObject m_camereZone;

    public RenderTexturePainter outPutPainter;
    public SpriteRenderer outPutSprite;
    public RenderTexturePainter[] outPutPainters;
    public SpriteRenderer[] outPutSprites;
    protected SpriteRenderer defaultRender;

    /// <summary>
    /// The working target list. Start replaces it with a copy of captureList when that is set, so
    /// targets added before Start are dropped.
    /// </summary>
    protected List<Transform> _captureList = new List<Transform>();
    /// <summary>
    /// Holds one entry per node, in the same order as the nodes list in Capture, so layers are
    /// restored by index.
    /// </summary>
    protected List<int> _captureListLayer = new List<int>();
    /// <summary>
    /// Maps a key to the visible-pixel count of the first capture made under it.
    /// </summary>
    protected Dictionary<string, int> _alphaDic = new Dictionary<string, int>();
    public Transform[] captureList;
    /// <summary>
    /// Becomes true after the first capture, so later captures only assign textures and never
    /// rescale.
    /// </summary>
    bool scaleOnce = false;
    /// <summary>
    /// The texture from the previous percent measurement, destroyed when the next one is made.
    /// </summary>
    Texture2D _percentTexture;
    void Start()
    {
        if (captureList != null)
        {
            _captureList = captureList.ToList();
        }
    }

    public void AddCaptureTarget(Transform target)
    {
        _captureList.Add(target);
    }
    public void ClearAllCaptureTarget()
    {
        // The predicate matches every item, so this empties the list; the outputs keep the scale
        // they were given once.
        _captureList.RemoveAll(t => { return true; });
    }

    /// <summary>
    /// Moves each target and its children to the "ScreenShot" layer, renders, then restores the
    /// layer each of them had. Returns null with no targets.
    /// </summary>
    public Texture2D Capture()
    {
        if (_captureList.Count == 0)
        {
            return null;
        }
        _captureListLayer.Clear();
        List<Transform> nodes = new List<Transform>();
        for (int i = 0; i < _captureList.Count; i++)
        {
            Transform t = _captureList[i];
            // With true, inactive children and the target itself are included. Each node's layer
            // is recorded before setLayer changes it.
            foreach (Transform node in t.GetComponentsInChildren<Transform>(true))
            {
                nodes.Add(node);
                _captureListLayer.Add(node.gameObject.layer);
            }
            setLayer(t, LayerMask.NameToLayer("ScreenShot"));
        }
        Texture2D captured = CaptureToOutputs();
        // Layers are restored only after CaptureToOutputs has rendered.
        for (int i = 0; i < nodes.Count; i++)
        {
            nodes[i].gameObject.layer = _captureListLayer[i];
        }
        return captured;
    }

    /// <summary>
    /// 计算物体透明像素占总体的比例
    /// </summary>
    /// <returns></returns>
    public float CaculateTransparentPercent(string key)
    {
        var t2d = Capture();
        // The outputs now show this capture, so the one from the previous call is freed.
        if (_percentTexture != null)
            Destroy(_percentTexture);
        _percentTexture = t2d;
        float alphaCount = 0;
        for (int i = 0; i < t2d.width; i++)
        {
            for (int j = 0; j < t2d.height; j++)
            {
                var color = t2d.GetPixel(i, j);
                // Any pixel with alpha above 0.001 counts as visible. Because the render target is
                // cleared to alpha 0, these are the pixels the targets drew.
                if (color.a > 0.001f)
                {
                    alphaCount++;
                }
            }
        }

        // The first call for a key stores a baseline and returns 1. Later calls return the current
        // count over that baseline: for example, 500 now over 2000 stored gives 0.25. A stored 0
        // makes float division give Infinity or NaN.
        if(!_alphaDic.ContainsKey(key))
        {
            _alphaDic[key] = (int)alphaCount;
            Debug.Log("alphaCount: "+alphaCount);
            return 1;
        }
        Debug.Log("alphaCount: "+alphaCount);
        return alphaCount / _alphaDic[key];
        
    }

    /// <summary>
    /// Removing a key makes the next measurement under it store a new baseline.
    /// </summary>
    public void ClearTransparentPercent(string key)
    {
        _alphaDic.Remove(key);
    }
    public void ClearAllTransparentPercent()
    {
        _alphaDic.Clear();
        _alphaDic = new Dictionary<string, int>();
    }

    /// <summary>
    /// Recurses through all descendants, so deep hierarchies change layer with their root.
    /// </summary>
    private void setLayer(Transform parent, int index)
    {
        parent.gameObject.layer = index;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            child.gameObject.layer = index;
            setLayer(child, index);
        }
    }

    private Texture2D CaptureToOutputs()
    {
        Vector2 size2d = captureSize * 100;
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);
        // Child 0 gives the rect's x and top edge, and child 1 gives its y and right edge, with
        // screen y growing upward. For example, child 0 at screen (100, 400) and child 1 at (300,
        // 150) give a rect at (100, 150) of size 200×250.
        if (m_camereZone && m_camereZone.activeSelf)
        {
            Vector3 left_scr = m_camereZone.transform.GetChild(0).position;
            Vector3 right_scr = m_camereZone.transform.GetChild(1).position;
            left_scr = renderCamera.WorldToScreenPoint(left_scr);
            right_scr = renderCamera.WorldToScreenPoint(right_scr);


            rect.x = left_scr.x;
            rect.y = right_scr.y;
            rect.width = right_scr.x - left_scr.x;
            rect.height = left_scr.y - right_scr.y;
        }
        else
        {
            // The rect is centred on this object's screen position, then moved by captureOffset.
            // For example, a centre at (400, 300) with a 50-pixel size gives x = 375 +
            // captureOffset.x.
            Vector3 pos = renderCamera.WorldToScreenPoint(transform.position);
            rect.x = pos.x - size2d.x / 2 + captureOffset.x;
            rect.y = pos.y - size2d.y / 2 + captureOffset.y;
            rect.size = size2d;
        }

        Texture2D t2d = CaptureCamera(renderCamera, rect);

        if (outPutSprites != null)
        {
            // One sprite is shared by all outPutSprites, with a centre pivot and 100 pixels per
            // unit.
            Sprite sprite = Sprite.Create(t2d, new Rect(0.0f, 0.0f, t2d.width, t2d.height), Vector2.one * 0.5f, 100);
            foreach (var item in outPutSprites)
            {
                item.sprite = sprite;
                // The scale is multiplied, not set, so it must run only once; scaleOnce
                // prevents it from compounding on repeated captures.
                if (!scaleOnce)
                {
                    Vector3 scale = item.transform.localScale;
                    // Each axis is multiplied by Native2dScreenUtil's screen size times 100 over
                    // the pixel size. The same factor is used for every output type below.
                    scale.x *= Native2dScreenUtil.GetScreenWidth() *100 / Screen.width;
                    scale.y *= Native2dScreenUtil.GetScreenHeight()*100 / Screen.height;
                    item.transform.localScale = scale;
                }
            }
        }
        if (outPutSprite != null)
        {
            Sprite sprite = Sprite.Create(t2d, new Rect(0.0f, 0.0f, t2d.width, t2d.height), Vector2.one * 0.5f, 100);
            outPutSprite.sprite = sprite;
            if (!scaleOnce)
            {
                Vector3 scale = outPutSprite.transform.localScale;
                scale.x *= Native2dScreenUtil.GetScreenWidth()*100 / Screen.width;
                scale.y *= Native2dScreenUtil.GetScreenHeight()*100 / Screen.height;
                outPutSprite.transform.localScale = scale;
            }
        }
        if (outPutPainters != null)
        {
            foreach (var item in outPutPainters)
            {
                item.sourceTexture = t2d;
                if (!scaleOnce)
                {
                    Vector3 scale = item.transform.localScale;
                    scale.x *= Native2dScreenUtil.GetScreenWidth()*100 / Screen.width;
                    scale.y *= Native2dScreenUtil.GetScreenHeight()*100 / Screen.height;
                    item.transform.localScale = scale;
                }
            }
        }
        if (outPutPainter != null)
        {
            outPutPainter.sourceTexture = t2d;
            if (!scaleOnce)
            {
                Vector3 scale = outPutPainter.transform.localScale;
                scale.x *= Native2dScreenUtil.GetScreenWidth()*100 / Screen.width;
                scale.y *= Native2dScreenUtil.GetScreenHeight()*100 / Screen.height;
                outPutPainter.transform.localScale = scale;
            }
        }

        // Set only after all four output groups, so each output present on the first capture is
        // scaled once; outputs assigned later are never scaled.
        scaleOnce = true;
        return t2d;
    }

    private void TestOutPutSprite()
    {

    }
    private Texture2D CaptureCamera(Camera camera, Rect rect)
    {
        Rect captureScreen = new Rect();
        captureScreen.size = new Vector2(Screen.width, Screen.height);


        // The render target always has the full screen size, with no depth buffer; the rect is cut
        // out of it afterwards.
        RenderTexture renderTexture = new RenderTexture((int)captureScreen.width, (int)captureScreen.height, 0);
        Graphics.SetRenderTarget(renderTexture);
        // The target is cleared to white at alpha 0, so areas the camera leaves undrawn read as
        // transparent.
        GL.Clear(true, true, new Color(1, 1, 1, 0));
        RenderTexture.active = null;
        camera.targetTexture = renderTexture;
        camera.Render();
        // The texture is made active after rendering so ReadPixels reads from it rather than from
        // the screen.
        RenderTexture.active = renderTexture;

        //读取像素
        Texture2D result = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        // The rect is read from the active render texture into the new texture's origin; the
        // texture's size comes from the rect's width and height.
        result.ReadPixels(rect, 0, 0, false);
        result.Compress(false);
        result.Apply();
        //释放内存
        camera.targetTexture = null;
        RenderTexture.active = null;
        DestroyImmediate(renderTexture);

        return result;
    }

    /// <summary>
    /// Reads the rect from whatever render target is active, with no camera render, layer change or
    /// compression.
    /// </summary>
    private Texture2D Capture(Rect rect)
    {
        Texture2D t2d = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
        t2d.ReadPixels(rect, 0, 0, false);
        t2d.Apply();
        return t2d;
    }
}

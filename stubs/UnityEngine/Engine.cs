// Stand-in for the Unity engine: time, input, camera, textures, sprites, resources, audio, animation,
// preferences and scene management (UnityEngine, UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString() ?? "Null");
        /// <summary>
        /// Prefixes the text with "Error: " and prints it like any other line, unlike Unity, which
        /// logs the message unchanged at error level.
        /// </summary>
        public static void LogError(object message) => Host.Print("Error: " + message);
    }

    public static class Time
    {
        /// <summary>
        /// Always the fixed host frame length of 1/30 s, unlike Unity, where it is the measured
        /// length of the last frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float time => Host.Time;
        /// <summary>
        /// Simulated time, the same as Time.time, unlike Unity, where it is real elapsed time since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup => Host.Time;
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// A fixed relative folder name, unlike Unity, which gives a full path inside the player's
        /// data.
        /// </summary>
        public static string streamingAssetsPath => "StreamingAssets";
    }

    /// <summary>Preferences held in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768, unlike Unity, which reports the real window or display size.
        /// </summary>
        public static int width => 1024;
        public static int height => 768;
    }

    /// <summary>
    /// Has no Ended or Canceled phase, unlike Unity's TouchPhase.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>One pointer, pressed, moved and released by the host; touches only when a host sets them.</summary>
    public static class Input
    {
        static bool pressed, held, prevHeld;
        static Vector2 pointer, position;
        static Touch[] hostTouches = new Touch[0];
        static Collider2D mouseTarget;

        /// <summary>Presses the pointer at a screen point; it is seen from the next frame.</summary>
        public static void HostPress(Vector2 screen) { pointer = screen; pressed = true; }
        public static void HostMove(Vector2 screen) { pointer = screen; }
        public static void HostRelease() { pressed = false; }
        /// <summary>Sets the touches that the next frames report (for multi-touch gestures).</summary>
        public static void HostTouches(params Touch[] touches) { hostTouches = touches; }
        public static Vector2 HostPointer => pointer;

        internal static void ResetState() { pressed = held = prevHeld = false; hostTouches = new Touch[0]; mouseTarget = null; }
        internal static void NextFrame() { prevHeld = held; held = pressed; position = pointer; }

        /// <summary>
        /// Only the left button (0) is ever reported; Unity also tracks the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !prevHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && prevHeld;
        public static Vector3 mousePosition => new Vector3(position.x, position.y, 0);
        public static int touchCount => hostTouches.Length;
        public static Touch[] touches => hostTouches.ToArray();

        /// <summary>OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton for the 2D collider under the pointer.</summary>
        internal static void SendMouseEvents()
        {
            // Only 2D colliders are hit, and OnMouseEnter, OnMouseOver and OnMouseExit are never
            // sent, unlike Unity.
            Camera cam = Camera.main;
            if (cam == null) return;
            Collider2D hit = Physics2D.TopmostAt(cam.ScreenToWorldPoint(mousePosition));
            if (GetMouseButtonDown(0))
            {
                mouseTarget = hit;
                if (hit != null) Host.SendMessage(hit.gameObject, "OnMouseDown", null, false, false);
            }
            else if (held && mouseTarget != null) Host.SendMessage(mouseTarget.gameObject, "OnMouseDrag", null, false, false);
            if (GetMouseButtonUp(0))
            {
                Collider2D target = mouseTarget;
                mouseTarget = null;
                if (target != null)
                {
                    Host.SendMessage(target.gameObject, "OnMouseUp", null, false, false);
                    if (hit == target) Host.SendMessage(target.gameObject, "OnMouseUpAsButton", null, false, false);
                }
            }
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    /// <summary>Orthographic camera; Render only writes the alpha coverage of what its layers show.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to 3.84 instead of Unity's 5, so the view is 7.68 units tall.
        /// </summary>
        public float orthographicSize = 3.84f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0, 0, 0, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public RenderTexture targetTexture { get; set; }

        public static Camera main =>
            Host.sceneObjects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => pixelWidth / (float)pixelHeight;

        /// <summary>
        /// Always orthographic and uses only the camera's position, not its rotation, unlike Unity,
        /// which applies the camera's projection and full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(c.x + (p.x / pixelWidth - 0.5f) * w, c.y + (p.y / pixelHeight - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = orthographicSize * 2, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 0.5f) * pixelWidth, ((p.y - c.y) / h + 0.5f) * pixelHeight, p.z - c.z);
        }

        /// <summary>Draws the coverage of every visible sprite on the culled layers into the target texture.</summary>
        public void Render()
        {
            RenderTexture rt = targetTexture ?? RenderTexture.active;
            if (rt == null) return;
            // A Skybox camera is filled with backgroundColor, unlike Unity, which draws the
            // skybox.
            if (clearFlags == CameraClearFlags.SolidColor || clearFlags == CameraClearFlags.Skybox) rt.Fill(backgroundColor);
            var drawn = Host.AllComponents().OfType<IDrawable>()
                .Where(d => d.Visible && (cullingMask & (1 << ((Component)d).gameObject.layer)) != 0)
                .OrderBy(d => d.SortKey).ToList();
            if (drawn.Count == 0) return;
            // The sprites are drawn in sort order, each over the pixels of its box only.
            Vector3 origin = ScreenToWorldPoint(Vector3.zero), pixel = ScreenToWorldPoint(Vector3.one) - origin;
            foreach (var d in drawn)
            {
                Bounds box = d.WorldBounds;
                Vector3 lo = WorldToScreenPoint(box.min), hi = WorldToScreenPoint(box.max);
                for (int y = Math.Max(0, (int)lo.y); y <= Math.Min(rt.height - 1, (int)hi.y); y++)
                    for (int x = Math.Max(0, (int)lo.x); x <= Math.Min(rt.width - 1, (int)hi.x); x++)
                    {
                        Vector3 world = new Vector3(origin.x + (x + 0.5f) * pixel.x, origin.y + (y + 0.5f) * pixel.y, origin.z);
                        if (!d.Sample(world, out Color src) || src.a <= 0) continue;
                        Color dst = rt.pixels[y * rt.width + x];
                        float a = src.a + dst.a * (1 - src.a);
                        rt.pixels[y * rt.width + x] = new Color(src.r * src.a + dst.r * (1 - src.a), src.g * src.a + dst.g * (1 - src.a), src.b * src.a + dst.b * (1 - src.a), a);
                    }
            }
        }
    }

    /// <summary>Something Camera.Render can draw: its colour at a world point.</summary>
    internal interface IDrawable
    {
        bool Visible { get; }
        float SortKey { get; }
        /// <summary>A world box holding all it can draw, so pixels outside it are skipped.</summary>
        Bounds WorldBounds { get; }
        bool Sample(Vector3 world, out Color color);
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 100;
        public virtual int height { get; set; } = 100;
    }

    public sealed class Texture2D : Texture
    {
        internal Color[] pixels;
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// mipChain is ignored, and no mipmaps are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            Color fill = textureFormat == TextureFormat.RGB24 ? Color.black : Color.clear;
            pixels = Enumerable.Repeat(fill, width * height).ToArray();
        }
        internal static Texture2D Placeholder(string path)
        {
            var t = new Texture2D(100, 100) { name = path };
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = Color.white;
            return t;
        }
        /// <summary>
        /// Out-of-range coordinates are always clamped, unlike Unity, where the texture's wrap mode
        /// decides and Repeat is the default.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Apply and Compress do nothing here. Pixels are read straight from the array, and there
        /// is no GPU copy or compression.
        /// </summary>
        public void Apply() { }
        public void Compress(bool highQuality) { }
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, false);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture rt = RenderTexture.active;
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    if (sx < 0 || sy < 0 || sx >= rt.width || sy >= rt.height) continue;
                    Color c = rt.pixels[sy * rt.width + sx];
                    if (format == TextureFormat.RGB24) c.a = 1;
                    SetPixel(destX + x, destY + y, c);
                }
        }
        /// <summary>Colour at texture coordinates 0..1.</summary>
        internal Color Sample(float u, float v) => GetPixel((int)(u * width), (int)(v * height));
    }

    public class RenderTexture : Texture
    {
        internal Color[] pixels;
        public static RenderTexture active { get; set; }
        /// <summary>
        /// depth is ignored because there is no depth buffer. Pixels start as default colours.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }
        internal void Fill(Color c) { for (int i = 0; i < pixels.Length; i++) pixels[i] = c; }
    }

    public static class GL
    {
        /// <summary>
        /// clearDepth is ignored, as the stub keeps no depth buffer.
        /// </summary>
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            if (clearColor) RenderTexture.active?.Fill(backgroundColor);
        }
    }

    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0),
                                           new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));

        /// <summary>pivot is given as a share of the rect, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };

        internal static Sprite Placeholder(string path)
        {
            Sprite s = Create(Texture2D.Placeholder(path), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
            s.name = path;
            return s;
        }

        /// <summary>The sprite's colour at a point of its local space (world units of the renderer).</summary>
        internal bool Sample(Vector3 local, out Color c)
        {
            float px = local.x * pixelsPerUnit + pivot.x, py = local.y * pixelsPerUnit + pivot.y;
            c = default;
            if (px < 0 || py < 0 || px >= rect.width || py >= rect.height) return false;
            c = texture == null ? Color.white : texture.Sample((rect.x + px) / texture.width, (rect.y + py) / texture.height);
            return true;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size / 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetVector(string name, Vector4 value) => props[name] = value;
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
        Material[] mats = { };
        public Material material
        {
            get
            {
                if (mats.Length == 0) mats = new[] { new Material { name = "Default" } };
                return mats[0];
            }
            set { if (mats.Length == 0) mats = new[] { value }; else mats[0] = value; }
        }
        public Material[] materials { get => mats; set => mats = value ?? new Material[0]; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public sealed class SpriteRenderer : Renderer, IDrawable
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        bool IDrawable.Visible => enabled && gameObject.activeInHierarchy && sprite != null && color.a > 0;
        /// <summary>
        /// Sorting uses only sortingOrder and z. sortingLayerName is ignored, unlike Unity, which
        /// orders by sorting layer first.
        /// </summary>
        float IDrawable.SortKey => sortingOrder * 1000f - transform.position.z;
        Bounds IDrawable.WorldBounds
        {
            get
            {
                // Symmetric about the pivot, so it holds the flipped picture too.
                Bounds b = sprite.bounds;
                float ex = Math.Max(Math.Abs(b.min.x), Math.Abs(b.max.x)), ey = Math.Max(Math.Abs(b.min.y), Math.Abs(b.max.y));
                var corners = new[] { new Vector3(-ex, -ey, 0), new Vector3(-ex, ey, 0), new Vector3(ex, ey, 0), new Vector3(ex, -ey, 0) }
                    .Select(p => transform.TransformPoint(p)).ToList();
                float x0 = corners.Min(p => p.x), x1 = corners.Max(p => p.x), y0 = corners.Min(p => p.y), y1 = corners.Max(p => p.y);
                return new Bounds(new Vector3((x0 + x1) / 2, (y0 + y1) / 2, 0), new Vector3(x1 - x0, y1 - y0, 0));
            }
        }
        bool IDrawable.Sample(Vector3 world, out Color c)
        {
            Vector3 local = transform.InverseTransformPoint(world);
            if (flipX) local.x = -local.x;
            if (flipY) local.y = -local.y;
            if (!sprite.Sample(local, out c)) return false;
            c = new Color(c.r * color.r, c.g * color.g, c.b * color.b, c.a * color.a);
            return true;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Missing sound: every placeholder clip lasts one second.</summary>
        public float length { get; internal set; } = 1f;
    }

    /// <summary>Plays nothing: prints the path of the clip it was asked to play.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        float endTime = -1;
        public bool isPlaying => endTime >= 0 && (loop || Host.Time < endTime);
        /// <summary>
        /// volume is never used, because nothing is heard.
        /// </summary>
        public void Play() { if (clip == null) return; Host.Print("[sound] " + clip.name); endTime = Host.Time + clip.length; }
        public void Stop() { endTime = -1; }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>A clip without curves: a length, and events sent by name when their time is reached.</summary>
    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public bool loop;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        internal List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] AnimationClip playing;
        [NonSerialized] float playTime;
        [NonSerialized] static readonly List<Animation> active = new List<Animation>();

        public void AddClip(AnimationClip c, string newName) { c.name = newName; clips.Add(c); if (clip == null) clip = c; }
        public AnimationClip GetClip(string name) => clips.FirstOrDefault(c => c.name == name) ?? (clip != null && clip.name == name ? clip : null);
        public bool isPlaying => playing != null;
        public bool Play() => Start(clip);
        public bool Play(string animation) => Start(GetClip(animation));

        bool Start(AnimationClip c)
        {
            if (c == null || !gameObject.activeInHierarchy) return false;
            playing = c;
            playTime = 0;
            if (!active.Contains(this)) active.Add(this);
            Fire(-1, 0);
            return true;
        }

        void Fire(float from, float to)
        {
            foreach (var e in playing.events.ToList())
                if (e.time > from && e.time <= to) Host.SendMessage(gameObject, e.functionName, null, false);
        }

        internal static void Tick()
        {
            foreach (var a in active.ToArray())
            {
                if (a.destroyed || a.playing == null || !a.enabled || !a.gameObject.activeInHierarchy) { if (a.destroyed || a.playing == null) active.Remove(a); continue; }
                float from = a.playTime;
                a.playTime += Time.deltaTime;
                AnimationClip c = a.playing;
                a.Fire(from, Math.Min(a.playTime, c.length));
                if (a.playTime >= c.length && a.playing == c)
                {
                    if (c.loop) { a.playTime -= c.length; a.Fire(-1, a.playTime); }
                    else { a.playing = null; active.Remove(a); }
                }
            }
        }
    }

    /// <summary>Keeps the triggers it is given; there are no state machines.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    /// <summary>Emits nothing.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public static class Resources
    {
        /// <summary>Prefabs come from the builders registered with Host; art and sound are blank placeholders named by their path.</summary>
        public static T Load<T>(string path) where T : Object => Host.LoadAsset(path, typeof(T)) as T;
        public static Object Load(string path) => Host.LoadAsset(path, typeof(Object));
        /// <summary>
        /// Unloads nothing and is done at once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    /// <summary>No Java here: reached only on Android.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { throw new PlatformNotSupportedException("No Java VM"); }
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException("No Java VM");
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Host.RequestScene(sceneName, op);
            return op;
        }
    }
}

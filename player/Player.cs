using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What a player does, for the console and for tests: press, move and release the pointer over
/// objects found by path, wait, and list what is shown.
/// </summary>
public static class Player
{
    /// <summary>A fresh start of the game: everything torn down, scenes and prefabs registered.</summary>
    public static void Boot()
    {
        Host.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words[0];
        string rest = line.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "tap": Tap(rest); break;
            case "down": Down(rest); break;
            case "move": Move(rest); break;
            case "up": Up(); break;
            case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: throw new ArgumentException("unknown command " + verb + " (tap, down, move, up, wait, show)");
        }
    }

    public static void Tap(string path)
    {
        Down(path);
        Up();
    }

    public static void Down(string path)
    {
        Input.HostPress(ScreenPoint(path));
        Host.Frame();
    }

    /// <summary>Moves the pointer to the object in steps over a third of a second.</summary>
    public static void Move(string path)
    {
        Vector2 from = Input.HostPointer, to = ScreenPoint(path);
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            Input.HostMove(from + (to - from) * (i / (float)steps));
            Host.Frame();
        }
    }

    public static void Up()
    {
        Input.HostRelease();
        Host.Frame();
    }

    public static void Wait(float seconds) => Host.Run(seconds);

    /// <summary>The screen point of an object: "PATH" or "PATH DX DY" with a world offset.</summary>
    public static Vector2 ScreenPoint(string spec)
    {
        string[] parts = spec.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string path = parts[0];
        Vector3 offset = Vector3.zero;
        if (parts.Length == 3)
            offset = new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), 0);
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("no active object " + path);
        Vector2 point = Camera.main.WorldToScreenPoint(Center(go) + offset);
        if (point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height)
            throw new ArgumentException(path + " is off the screen");
        return point;
    }

    /// <summary>The world centre of what can be touched on an object.</summary>
    public static Vector3 Center(GameObject go)
    {
        Collider2D col = go.GetComponent<Collider2D>();
        if (col != null) return col.bounds.center;
        if (go.transform is RectTransform rect)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return (corners[0] + corners[2]) / 2;
        }
        return go.transform.position;
    }

    /// <summary>Prints the active objects, indented by depth, with the picture each one shows.</summary>
    public static void Show()
    {
        foreach (var root in Host.Roots()) Show(root.transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        string picture = Picture(t.gameObject);
        Host.Print(new string(' ', depth * 2) + t.name + (picture == null ? "" : "  [" + picture + "]"));
        foreach (Transform c in t) Show(c, depth + 1);
    }

    public static string Picture(GameObject go)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.enabled && sr.sprite != null) return sr.sprite.name;
        Image img = go.GetComponent<Image>();
        if (img != null && img.enabled && img.overrideSprite != null) return img.overrideSprite.name;
        return null;
    }
}

/*
 * Loads the sprite named by a url from Resources under "image/", dropping any file extension, and
 * puts it on the SpriteRenderer and the Image of the same object, whichever of the two exist.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the picture of its SpriteRenderer or Image from Resources: url "a/b.png" is
/// "image/a/b".
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    [SerializeField]
    private string _url;

    public string url
    {
        get { return _url; }
        set
        {
            _url = value;
            // Setting url reloads the sprite at once, so a step can swap a picture just by
            // assigning the url.
            LoadSprite();
        }
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(_url))
        {
            LoadSprite();
        }
    }

    public void LoadSprite()
    {
        if (string.IsNullOrEmpty(_url))
        {
            return;
        }
        string path = _url;
        // The extension is cut only when the last dot comes after the last slash: "a/b.png"
        // becomes "a/b", while "a.b/c" stays as it is.
        int dot = path.LastIndexOf('.');
        if (dot > path.LastIndexOf('/'))
        {
            path = path.Substring(0, dot);
        }
        // When nothing is found, the sprite is null and that null is still assigned, which clears
        // the picture.
        Sprite sprite = Resources.Load<Sprite>("image/" + path);
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.sprite = sprite;
        }
        Image img = GetComponent<Image>();
        if (img != null)
        {
            img.sprite = sprite;
        }
    }
}

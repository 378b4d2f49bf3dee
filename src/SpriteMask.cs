using UnityEngine;

/// <summary>
/// Clips its sprite to maskSize through its mask materials: each frame the rect is written to their
/// "_Rect" vector (x, y, width, height; a negative size flips that side).
/// </summary>
public class SpriteMask : MonoBehaviour
{
    public Material[] maskMaterials = new Material[1];
    public Rect maskSize;

    void Update()
    {
        foreach (Material mat in maskMaterials)
        {
            if (mat != null)
            {
                mat.SetVector("_Rect", new Vector4(maskSize.x, maskSize.y, maskSize.width, maskSize.height));
            }
        }
    }
}

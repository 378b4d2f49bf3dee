/*
 * Shows a popup list of ingredients and marks each one as produced. Each Ingredient value is used
 * directly as a child index under the content transform, so the enum order must match the order of
 * the children. Show and Close animate the background scale with DOTween, and the root scale acts
 * as a visibility switch.
 */
using DG.Tweening;
using UnityEngine;

public class MenuUI : MonoBehaviour
{
    public Transform bg;

    public Ingredient[] ingredients;

    private Transform m_Content;

	// Use this for initialization
	void Start () {
        // Expects the background as the first child and the content as the background's first
        // child.
        bg = transform.GetChild(0);
        m_Content = bg.GetChild(0);
        foreach (var item in ingredients)
        {
            // Child 0 of each entry is its finished marker. Start hides the marker and shows the
            // entry, but only for the listed ingredients.
            m_Content.GetChild((int)item).GetChild(0).gameObject.SetActive(false);
            m_Content.GetChild((int)item).gameObject.SetActive(true);
        }
    }

    public void Show()
    {
        // The background starts at zero and grows to full size over 0.5 seconds. The root is set
        // to scale one first so the animation can be seen.
        bg.localScale = Vector3.zero;
        transform.localScale = Vector3.one;
        bg.DOScale(Vector3.one, 0.5f);
    }
    public void Close()
    {
        // The root is collapsed only after the shrink finishes, so the popup stays visible during
        // the animation.
        bg.DOScale(Vector3.zero, 0.5f)
            .OnComplete(() => { transform.localScale = Vector3.zero; });
    }

    public enum Ingredient
    {
        peanut1kg = 0,
        candies30g,
        candy_molds,
        chocolate300g,
        chocolate500g,
        cream_cheese300g,
        eggsx3,
        flour300g,
        gelatine50g,
        glucose_syrup100ml,
        glucose_syrup400ml,
        jello200g,
        lemon2drops,
        peanut_butter300g,
        pedestalx4,
        salt10g,
        sprinkles30g,
        stickx1,
        sugar20g,
        sugar200g,
        sugar300g,
        sugar400g,
        water200ml,
        water300ml,
        water400ml,
        yeast10g,
        milk300ml,
    }
    /// <summary>
    /// 面板中是否有该物品
    /// </summary>
    public bool HasItem(Ingredient id)
    {
        foreach (var item in ingredients)
        {
            if (item == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 设置物品为已生产
    /// </summary>
    public void SetItemFinished(Ingredient id)
    {
        // Ingredients not listed in the array are ignored, even if a child exists at that index.
        if (HasItem(id))
        {
            m_Content.GetChild((int)id).GetChild(0).gameObject.SetActive(true);
        }
    }


	// Update is called once per frame
	void Update () {
	
	}
}

using DG.Tweening;
using UnityEngine;

/// <summary>
/// The flour spoon of the sieving step: dragged over the flour it fills, dragged over the griddle
/// it tips the flour onto it; then it is finished, leaves, and tells its step (two levels up)
/// DropFinished.
/// </summary>
public class FlopSpoon : MonoBehaviour
{
    public Collider2D flour;
    public Collider2D griddle;
    public GameObject flourOnSpoon;
    public SpriteRenderer flourOnGriddle;

    public bool isFinished;

    private bool _full;

    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (!_full && col == flour)
            {
                _full = true;
                flourOnSpoon.SetActive(true);
            }
            else if (_full && col == griddle)
            {
                _full = false;
                GetComponent<SpriteDrag>().enabled = false;
                flourOnSpoon.SetActive(false);
                flourOnGriddle.DOColor(Color.white, 0.5f).OnComplete(() =>
                {
                    isFinished = true;
                    transform.DOMoveX(20f, 0.5f);
                    transform.parent.parent.gameObject.SendMessage("DropFinished");
                });
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// The flour spoon: dragged over the flour it scoops, dragged over the griddle it drops what it
/// holds; after drops scoops it is finished and tells its step DropFinished.
/// </summary>
public class FlopSpoon : MonoBehaviour
{
    public bool isFinished;
    public int drops = 1;
    public GameObject flourOnSpoon;

    private bool _full;
    private int _dropped;

    public void OnHover(Collider2D[] cols)
    {
        if (isFinished)
        {
            return;
        }
        foreach (Collider2D col in cols)
        {
            if (!_full && col.name == "flops")
            {
                _full = true;
                if (flourOnSpoon != null)
                {
                    flourOnSpoon.SetActive(true);
                }
            }
            else if (_full && col.name == "griddle")
            {
                _full = false;
                _dropped++;
                if (flourOnSpoon != null)
                {
                    flourOnSpoon.SetActive(false);
                }
                if (_dropped >= drops)
                {
                    isFinished = true;
                    GetComponent<SpriteDrag>().enabled = false;
                    transform.parent.SendMessage("DropFinished", SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
}

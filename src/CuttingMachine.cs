/*
 * Runs a three-cut dough step. The draggable machine slides in; each time it hovers a visible cut
 * line, it hides that line, reveals the next one and plays a cut animation with dragging turned
 * off. OnCutEnd returns the machine to inPos, lowers the matching dough piece and re-enables
 * dragging. The third call ends the sequence instead. doughs and lines need at least three
 * entries.
 */
using UnityEngine;

using DG.Tweening;

public class CuttingMachine : MonoBehaviour
{
    public Transform[] doughs;
    public Transform[] lines;
    public Transform inPos;

    public bool isFinished = false;

    private Animation _anim;
    private int _cutStep = 0;
    private SpriteDrag _drag;

    // Use this for initialization
    void Start()
    {
        _anim = this.gameObject.GetComponent<Animation>();
        _drag = this.gameObject.GetComponent<SpriteDrag>();

        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"), 1, 0);

        this.transform.DOMove(inPos.position, 0.5f);
    }

    public void OnHover(Collider2D[] cols)
    {
        foreach (Collider2D col in cols)
        {
            if (col.name == "line1")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"), 1, 0);

                // Dragging stays off until the return tween in OnCutEnd completes, so the machine
                // cannot reach another line mid-animation.
                _drag.enabled = false;
                col.gameObject.SetActive(false);
                lines[1].gameObject.SetActive(true);

                _anim.Play("cutflour1");
            }
            else if (col.name == "line2")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"), 1, 0);

                _drag.enabled = false;
                col.gameObject.SetActive(false);
                lines[2].gameObject.SetActive(true);

                _anim.Play("cutflour2");
            }
            else if (col.name == "line3")
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"), 1, 0);

                _drag.enabled = false;
                col.gameObject.SetActive(false);

                // line3 reveals no further line because it is the last cut.
                _anim.Play("cutflour3");
            }
        }
    }

    public void OnCutEnd()
    {
        this.transform.DOMove(inPos.position, 0.5f).OnComplete(
            delegate()
            {
                _drag.enabled = true;
            }
        );
        // The drop shrinks by 0.1 per step: dough 0 moves down 0.3, dough 1 moves 0.2 and dough 2
        // moves 0.1.
        doughs[_cutStep].DOMoveY(doughs[_cutStep].position.y - (0.3f - _cutStep * 0.1f), 0.5f);
        _cutStep++;

        // After the third cut the machine slides off to x = 20 instead of returning, stays
        // undraggable, and the parent gets OnFinished.
        if (_cutStep == 3)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"), 1, 0);

            // DOKill cancels the return tween started above, so its completion callback never
            // turns dragging back on.
            this.transform.DOKill();
            this.transform.DOMoveX(20, 0.5f);
            // SendMessage needs a parent with an OnFinished receiver; with the default options,
            // Unity logs an error when there is none.
            this.transform.parent.gameObject.SendMessage("OnFinished");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}

/*
 * Drives a two-phase rolling step. OnHover and OnHoverOut are called from outside with the
 * colliders under the dragged object. Time spent over the collider named "flop" advances a step
 * counter every 1.7 s, swapping the dough and flour sprites and looping a rolling sound. At step 3
 * the object rotates 90° and notifies its grandparent. At step 7 it plays a ding, slides away and
 * sets isFinished. Ending a drag or hovering out stops only the sound; the accumulated time is
 * kept.
 */
using DG.Tweening;
using UnityEngine;

public class StickForFlour : MonoBehaviour
{
    /// <summary>
    /// Seconds spent over "flop" across both phases. It is never reset.
    /// </summary>
    private float _passTime;

    /// <summary>
    /// Starts at 1, so the first sprite change needs 1.7 s of hover time.
    /// </summary>
    private int _step = 1;

    public GameObject flour;

    public GameObject flop;

    public bool isFinished;

    /// <summary>
    /// False in the first phase. It becomes true at step 3 and selects the second phase's threshold
    /// of 7.
    /// </summary>
    private bool _isVert;

    /// <summary>
    /// Tracks whether the rolling loop is playing, so start and stop calls stay paired.
    /// </summary>
    private bool _isPlayingVoice;

    private void Start()
    {
        // A SpriteDrag is required on the same object; without one, Start throws.
        base.gameObject.GetComponent<SpriteDrag>().OnEndDragAction += new System.Action<SpriteDrag>(OnEndDrag);
    }

    private void Update()
    {
    }

    public void OnHoverOut()
    {
        if (this._isPlayingVoice)
        {
            this._isPlayingVoice = false;
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3", true));
        }
    }

    public void OnEndDrag(SpriteDrag drag)
    {
        if (this._isPlayingVoice)
        {
            this._isPlayingVoice = false;
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3", true));
        }
    }

    public void OnHover(Collider2D[] cols)
    {
        // Time is added once per matching collider in the array on each call.
        foreach (Collider2D col in cols)
        {
            if (col.name == "flop")
            {
                this._passTime += Time.deltaTime;
                if (!this._isPlayingVoice)
                {
                    this._isPlayingVoice = true;
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Rolling.mp3", true), 1f, true, false);
                }
                if (!this._isVert)
                {
                    // At most one step per call. With continuous hovering, step 2 is reached at
                    // 1.7 s and step 3 at 3.4 s.
                    if (this._step * 1.7f <= this._passTime)
                    {
                        this._step++;
                        this.flour.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/dough_original" + this._step + ".png";
                        this.flop.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/flour" + this._step + ".png";
                    }
                    if (this._step >= 3)
                    {
                        this._isVert = true;
                        if (this._isPlayingVoice)
                        {
                            this._isPlayingVoice = false;
                            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3", true));
                        }
                        // Drag is disabled during the 0.5 s rotation. The completion callback
                        // enables it again and sends OnRotate, which by default logs an error if
                        // the grandparent has no receiver.
                        base.gameObject.GetComponent<SpriteDrag>().enabled = false;
                        base.transform.DORotate(new Vector3(0f, 0f, 90f), 0.5f, RotateMode.Fast).OnComplete(delegate
                        {
                            base.transform.parent.parent.gameObject.SendMessage("OnRotate");
                            base.gameObject.GetComponent<SpriteDrag>().enabled = true;
                        });
                    }
                }
                else
                {
                    if (this._step * 1.7f <= this._passTime)
                    {
                        this._step++;
                        this.flour.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/dough_original" + this._step + ".png";
                        this.flop.GetComponent<DynamicAsset>().url = "5pretzel_cut/6/flour" + this._step + ".png";
                    }
                    // Continuing from step 3, the steps land at 5.1, 6.8, 8.5 and 10.2 s of total
                    // hover time, so the finish comes at step 7.
                    if (this._step >= 7)
                    {
                        this._isVert = true;
                        if (this._isPlayingVoice)
                        {
                            this._isPlayingVoice = false;
                            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rolling.mp3", true));
                        }
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3", true), 1f, 0f);
                        base.gameObject.GetComponent<SpriteDrag>().enabled = false;
                        // The slide moves to world x = 20, and drag stays disabled afterwards.
                        base.transform.DOMoveX(20f, 0.5f, false);
                        // Nothing in this class resets the flag.
                        this.isFinished = true;
                    }
                }
            }
        }
    }
}

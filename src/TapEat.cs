/*
 * Lets the player bite away a sprite by tapping. Each tap outside the UI draws on the
 * RenderTexturePainter, moves and plays the bite particles, and starts the eat sound unless it is
 * still playing. On release, at most once per 0.8 s, the object is measured with
 * ScreenCaptureRect. Once the measured value drops below eatDonePercent, onEateDone fires and
 * eating stops.
 */
using UnityEngine;
using System;

public class TapEat : MonoBehaviour
{
    public RenderTexturePainter painter;
    public ScreenCaptureRect screenCaptureRect;
    [Range(0.01f, 0.5f)]
    public float eatDonePercent = 0.1f;
    public event Action onEateDone;

    private GameObject bitParticle;
    private float audioLength;
    public bool enableEat = true;
    private float lastCaculatePercentTime;
    private float time;
    private bool playingSound = false;


    void Start()
    {
        // Scales the brush against the painter's scale so the stroke keeps its world size. For
        // example, a painter x scale of 2 halves brushScale.
        painter.brushScale *= 1.0f / painter.transform.localScale.x;
        bitParticle = Instantiate(Resources.Load<GameObject>("Particle/Prefab/Bit"));
        bitParticle.transform.parent = transform;
        bitParticle.GetComponent<Particle2DSystem>().sortingLayerName = "Game";
        bitParticle.GetComponent<Particle2DSystem>().sortingOrder = 100;
        bitParticle.GetComponent<Particle2DSystem>().playOnAwake = false;

        // The clip is loaded only to learn its length. If it is missing, Start throws here.
        var clip = Resources.Load<AudioClip>(AudioPathManager.Instance.GetSoundPath("Monster eat.mp3", true));
        audioLength = clip.length;
    }

    void caculatePercent()
    {
        var percent = screenCaptureRect.CaculateTransparentPercent(this.gameObject.name);
        Debug.Log(percent.ToString());
        if (percent < eatDonePercent)
        {
            if (onEateDone != null)
                onEateDone();
            // Update returns early from now on, so onEateDone fires only once.
            enableEat = false;
        }
    }

    /// <summary>
    /// 擦除
    /// </summary>
    public void ClearPainter()
    {
        painter.ClearCanvas();
    }

    void Update()
    {
        if (!enableEat)
            return;

        // The timer runs only while the sound plays. After audioLength seconds it resets, and the
        // next tap may start the sound again, so taps within one clip length do not restart it.
        if (playingSound)
            time += Time.deltaTime;

        if (time >= audioLength)
        {
            time = 0;
            playingSound = false;
        }

        if (Input.GetMouseButtonDown(0) && !InputUtil.CheckMouseOnUI() && painter)
        {
            painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale, null, null);
            // The z value is forced to 0 so the particles sit in the 2D plane whatever the camera
            // depth is.
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            bitParticle.transform.position = new Vector3(pos.x, pos.y, 0);
            bitParticle.GetComponent<Particle2DSystem>().Play();

            if (!playingSound)
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Monster eat.mp3", true), 1f);
                playingSound = true;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (painter)
            {
                painter.EndDraw();
            }
            // Throttles measurement. With a check at t = 0.5, a release at t = 1.0 is skipped and
            // one at t = 1.4 is measured.
            if (Time.time - lastCaculatePercentTime > 0.8f)
            {
                lastCaculatePercentTime = Time.time;
                caculatePercent();
            }
        }
    }
}

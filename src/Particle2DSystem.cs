/*
 * A simple 2D emitter: while playing, Update gives off one sprite per 1/rate seconds at the
 * emitter with a random turn. Every living particle then drifts along its own up direction and
 * fades until its lifetime ends. The parallel lists _alive and _ages always share their indices.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small 2D sprite emitter: while playing it gives off a particle every 1/rate seconds, which
/// drifts and fades for its lifetime.
/// </summary>
public class Particle2DSystem : MonoBehaviour
{
    public bool playOnAwake = true;
    public Sprite particleSprite;
    public float rate = 10f;
    public float lifetime = 0.6f;
    public float speed = 1f;

    public string sortingLayerName;
    public int sortingOrder;
    public bool isPlaying { get; private set; }

    private float _untilNext;
    private readonly List<SpriteRenderer> _alive = new List<SpriteRenderer>();
    private readonly List<float> _ages = new List<float>();

    void Start()
    {
        if (playOnAwake)
        {
            Play();
        }
    }

    public void Play()
    {
        isPlaying = true;
        // With the timer set to 0, the first particle comes out on the next Update.
        _untilNext = 0;
    }

    /// <summary>
    /// Stops giving off particles; with clear, the ones still alive go at once.
    /// </summary>
    public void Stop(bool clear = true)
    {
        isPlaying = false;
        if (clear)
        {
            foreach (SpriteRenderer sr in _alive)
            {
                Destroy(sr.gameObject);
            }
            _alive.Clear();
            _ages.Clear();
        }
    }

    void Update()
    {
        if (isPlaying)
        {
            _untilNext -= Time.deltaTime;
            // The loop catches up after a long frame. With a rate of 10 and a frame of 0.25 s, the
            // timer goes -0.25, -0.15, -0.05, 0.05, so three particles come out.
            while (_untilNext <= 0)
            {
                _untilNext += 1f / rate;
                Emit();
            }
        }
        // Going backwards keeps RemoveAt from skipping the next particle in the list.
        for (int i = _alive.Count - 1; i >= 0; i--)
        {
            _ages[i] += Time.deltaTime;
            SpriteRenderer sr = _alive[i];
            if (_ages[i] >= lifetime)
            {
                Destroy(sr.gameObject);
                _alive.RemoveAt(i);
                _ages.RemoveAt(i);
                continue;
            }
            // Each particle moves along its own up direction, which was turned at random when it
            // was made.
            sr.transform.position += sr.transform.up * speed * Time.deltaTime;
            // Alpha falls linearly: with a lifetime of 0.6, a particle aged 0.3 has alpha 0.5.
            sr.color = new Color(1, 1, 1, 1 - _ages[i] / lifetime);
        }
    }

    private void Emit()
    {
        GameObject go = new GameObject("particle");
        // Particles are children of the emitter, but their position is set in world space, at the
        // emitter's current position.
        go.transform.SetParent(transform);
        go.transform.position = transform.position;
        go.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0f, 360f)));
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = particleSprite;
        sr.sortingOrder = sortingOrder;
        _alive.Add(sr);
        _ages.Add(0);
    }
}

/*
 * Plays sounds loaded from Resources through AudioSources that all live on one lazily created
 * object, kept across scene loads. Effects share a pool of sources reused once they stop. Music
 * keeps one source per path, so it can be stopped or restarted by path. Background music has a
 * single source of its own. StopAll silences the effects and music, plus the background when
 * asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, looping music and background music by Resources path through AudioSources
/// on one object that lives across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            // Unity's null check is also true once the object has been destroyed, so the next read
            // builds a fresh manager with empty pools.
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioManager>();
            }
            return _instance;
        }
    }

    private AudioSource _bgSource;
    private readonly List<AudioSource> _effects = new List<AudioSource>();
    private readonly Dictionary<string, AudioSource> _musics = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Plays a one-shot sound, after delay seconds when given.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        // A null or empty path skips loading altogether, and a clip that cannot be found is
        // ignored without any error.
        AudioClip clip = string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        if (delay > 0f)
        {
            // The wait runs as a coroutine on this object, so StopAll cancels any effect still
            // waiting to play.
            StartCoroutine(PlayLater(clip, volume, delay));
        }
        else
        {
            PlayEffect(clip, volume);
        }
    }

    private IEnumerator PlayLater(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(clip, volume);
    }

    private void PlayEffect(AudioClip clip, float volume)
    {
        // The first source that is not playing gets reused. A new one is added only when every
        // source is busy, and the pool never shrinks.
        AudioSource source = _effects.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            _effects.Add(source);
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = false;
        source.Play();
    }

    public void StopSoundEffect(string path)
    {
        foreach (AudioSource source in _effects)
        {
            // The test uses the clip's name, so the argument must be exactly that name for a
            // source to stop.
            if (source.clip != null && source.clip.name == path)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Plays a long or looping sound that StopMusicByPath ends; with restart, a copy already
    /// playing starts over.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = false, bool restart = false)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        if (clip == null)
        {
            return;
        }
        AudioSource source;
        if (_musics.TryGetValue(path, out source))
        {
            // Calling again while the music plays, without restart, changes nothing, and the first
            // call's volume and loop stay in effect.
            if (source.isPlaying && !restart)
            {
                return;
            }
        }
        else
        {
            // A path seen for the first time gets its own source, which is kept and reused for
            // every later call with that path.
            source = gameObject.AddComponent<AudioSource>();
            _musics[path] = source;
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (_musics.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    public void PlayBgMusic(string path, bool loop)
    {
        PlayBgMusic(Resources.Load<AudioClip>(path), loop);
    }

    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        if (clip == null)
        {
            return;
        }
        // The one background source is made on first use. Each new clip replaces the one before
        // and starts from the beginning.
        if (_bgSource == null)
        {
            _bgSource = gameObject.AddComponent<AudioSource>();
        }
        _bgSource.clip = clip;
        _bgSource.loop = loop;
        _bgSource.Play();
    }

    /// <summary>
    /// Stops every effect and music; the background music too when stopBgMusic is set.
    /// </summary>
    public void StopAll(bool stopBgMusic)
    {
        StopAllCoroutines();
        foreach (AudioSource source in _effects)
        {
            source.Stop();
        }
        foreach (AudioSource source in _musics.Values)
        {
            source.Stop();
        }
        if (stopBgMusic && _bgSource != null)
        {
            _bgSource.Stop();
        }
    }
}

/*
 * Drives a loading screen and async scene changes. When isStart is set, Start plays a sound and a
 * pop animation and shows the smog two seconds later. Update waits for the smog to reach frame
 * index 7, then reveals the cake, and a second later DoCakeShake rocks it while letter animations
 * play, finally loading the "Home" scene. GoToScene loads a named scene directly through the same
 * OnStart coroutine, which raises OnLoading and OnLoadEnd around the load.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class loading : MonoBehaviour
{
    public SerizalFrameAnimation animSmog;
    public SerizalFrameAnimation animPop;
    public SerizalFrameAnimation[] animLetter;
    public Image imgCake;
    private bool isFinished = false;
    private bool isLoaded = false;

    public bool isStart = true;
    public event Action<loading> OnLoadStart;
    private void Start()
    {
        if (isStart)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("loading.mp3"));
            animPop.Play();
            animSmog.gameObject.SetActive(false);
            this.Invoke("PlaySmog", 2);
        }
        else
        {
            // With isStart off, the cake is already active, so the Update check never fires and
            // the shake sequence is not started from Update.
            imgCake.gameObject.SetActive(true);
        }
    }
    public void PlaySmog()
    {
        animSmog.gameObject.SetActive(true);
        animSmog.Play();
    }
    /// <summary>
    /// Nine 0.3s rotations are inserted back to back at 0, 0.3, up to 2.4s, alternating +15 and -15
    /// degrees and ending at 0. Each completion plays the next letter, so animLetter needs at least
    /// nine entries.
    /// </summary>
    public void DoCakeShake()
    {
        Sequence sequence = DOTween.Sequence();
        float gapTime = 0;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, 15), 0.3f,RotateMode.Fast).OnComplete(delegate {
            animLetter[0].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, -15), 0.3f,RotateMode.Fast).OnComplete(delegate {
            animLetter[1].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, 15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[2].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, -15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[3].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, 15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[4].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, -15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[5].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, 15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[6].Play();
        }));
        gapTime += 0.3f;
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, -15), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[7].Play();
        }));
        gapTime += 0.3f;
        // Final step at 2.4s, so the sequence ends after 2.7s. It stops the pop, marks the intro
        // finished, raises OnLoadStart, then starts loading Home.
        sequence.Insert(gapTime, imgCake.transform.DORotate(new Vector3(0, 0, 0), 0.3f, RotateMode.Fast).OnComplete(delegate {
            animLetter[8].Play();
            animPop.Stop();
            isFinished = true;
            if (OnLoadStart != null)
            {
                OnLoadStart(this);
            }
            StartCoroutine(OnStart("Home"));
        }));
        gapTime += 0.3f;
    }
    public event Action<loading> OnLoading;
    public event Action<loading> OnLoadEnd;
    public event Action<loading> OnRemoved;

    private string prevSceneName;
    private bool m_isLoadedNextScene = false;
    public void GoToScene(string sceneName)
    {
        nextSceneName = sceneName;
        StartCoroutine(OnStart(nextSceneName));
    }

    private string nextSceneName;
    private AsyncOperation m_ao;
    private IEnumerator OnStart(string nextScene)
    {
        // Captures the active scene name before the load replaces it.
        prevSceneName = SceneManager.GetActiveScene().name;
        m_isLoadedNextScene = false;
        Messenger.Cleanup();

        if (OnLoading != null)
        {
            OnLoading(this);
        }
        m_ao = SceneManager.LoadSceneAsync(nextScene);
        // Polls the async load once per frame until it reports done.
        while (!m_ao.isDone)
        {
            yield return 0;
        }
        // Unused assets are released only after the load completes, and OnLoadEnd waits a further
        // end of frame before it is raised.
        Resources.UnloadUnusedAssets();
        isLoaded = true;
        yield return new WaitForEndOfFrame();
        if (OnLoadEnd != null)
        {
            OnLoadEnd(this);
        }
    }
    IEnumerator Docake()
    {
        yield return new WaitForSeconds(1);
        DoCakeShake();
    }
    void Update()
    {
        // The activeSelf check acts as a one-time latch: once the cake is shown, later frames at
        // index 7 do not start Docake again.
        if(animSmog.getCurFrameIndex() == 7 && !imgCake.gameObject.activeSelf)
        {
            imgCake.gameObject.SetActive(true);
            StartCoroutine(Docake());
        }
    }
}

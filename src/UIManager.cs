/*
 * A persistent singleton for scene loading, store popups and input locking. The instance property
 * creates a host object on demand, and Awake makes the holder survive scene loads. The store
 * methods load prefabs once, stretch the copy over the given canvas, and hand the popup its click
 * handle before its Start runs. Screen locking disables the EventSystem found by name, and
 * unlocking toggles it back on.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    private static UIManager _instance = null;
    public static UIManager instance
    {
        get
        {
            // A UIManager placed in a scene sets _instance in its own Awake. This branch runs only
            // when none has done so yet.
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "UIManager";
                // AddComponent runs Awake immediately, while isAwakeInit still holds its
                // initializer value true. The created object therefore persists and assigns
                // itself, and the false is set only afterwards.
                _instance = go.AddComponent<UIManager>();
                _instance.isAwakeInit = false;
            }
            return _instance;
        }
    }

    public int playCount;
    public Transform[] scrollList;

    void Awake()
    {
        if (isAwakeInit)
        {
            // A later Awake, from a copy in a newly loaded scene, also overwrites _instance.
            DontDestroyOnLoad(gameObject);
            _instance = this;
        }
    }

    public void OpenScene(string sceneName, float delayTime = 0f, bool syncOpen = false)
    {
        StartCoroutine(OpenSceneCoroutine(sceneName, delayTime, syncOpen));
    }

    private System.Collections.IEnumerator OpenSceneCoroutine(string sceneName, float delayTime, bool syncOpen = false)
    {
        if (string.IsNullOrEmpty(sceneName)) yield return 0;

        // Even a delay of 0 waits before loading.
        yield return new WaitForSeconds(delayTime);

        // The synchronous path loads the given scene and re-enables input. Otherwise the scene
        // named "Loading" is loaded.
        if (syncOpen)
        {
            SceneManager.LoadScene(sceneName);
            instance.UnlockScreen();
        }
        else
        {
            SceneManager.LoadScene("Loading");
            yield return 0;
        }
    }

    public static void OpenHomeScene(float delayTime = 0f, bool syncOpen = false, bool playAnimation = false)
    {
        instance.OpenScene("Home", delayTime, syncOpen);
    }

    /// <summary>
    /// Cached after the first load. This cache is separate from MiniStoreUI's static cache of the
    /// same MainStore prefab.
    /// </summary>
    private static GameObject miniStorePrefab;
    private static GameObject mainStorePrefab;
    /// <summary>
    /// 显示解锁的弹窗
    /// </summary>
    public static void ShowMiniStoreUI(Transform canvas, ClickHandle handle, bool isDeco = false)
    {
        // StoreUI.showing turns true only when the popup's Start runs, on a later frame than this
        // call.
        if (canvas != null && !StoreUI.showing)
        {
            if (miniStorePrefab == null)
            {
                miniStorePrefab = Resources.Load<GameObject>("Prefabs/MiniStore");
            }
            var go = Instantiate(miniStorePrefab);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
            go.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);
            MiniStoreUI ui = go.GetComponent<MiniStoreUI>();
            Debug.Log("message:222");
            if (ui == null)
            {
                ui = go.AddComponent<MiniStoreUI>();
            }
            // The handle and the deco flag are both read in the popup's Start, so they must be set
            // before the frame ends.
            ui.clickHandle = handle;
            
            if (isDeco)
            {
                Debug.Log("showdecoBtn");
                ui.ShowDecoBtn();
            }
        }
    }

    /// <summary>
    /// 显示主店界面
    /// </summary>
    public static void ShowMainStoreUI(Transform canvas)
    {
        // Unlike the mini store, this ignores StoreUI.showing.
        if (canvas != null)
        {
            if (mainStorePrefab == null)
            {
                mainStorePrefab = Resources.Load<GameObject>("Prefabs/MainStore");
            }
            var go = Instantiate(mainStorePrefab);
            go.transform.SetParent(canvas);
            go.transform.localScale = Vector3.one;
            go.transform.GetComponent<RectTransform>().offsetMin = new Vector2(-2000, -2000);
            go.transform.GetComponent<RectTransform>().offsetMax = new Vector2(2000, 2000);
            MainStoreUI ui = go.GetComponent<MainStoreUI>();
            if (ui == null)
            {
                go.AddComponent<MainStoreUI>();
            }
        }
    }

    private bool isAwakeInit = true;

    #region 屏幕触摸锁定
    /// <summary>
    /// The default of -1 leaves input locked until UnlockScreen is called.
    /// </summary>
    public void LockScreen(float unlockTime = -1f)
    {
        StartCoroutine(LockScreenCoroutine(unlockTime));
    }

    public void UnlockScreen()
    {
        StartCoroutine(UnlockScreenCoroutine(0f));
    }


    /// <summary>
    /// 锁定触摸
    /// </summary>
    /// <returns>The screen coroutine.</returns>
    public IEnumerator LockScreenCoroutine(float unlockTime)
    {
        yield return new WaitForSeconds(0.01f);
        // A GameObject named "EventSystem" is required; without one, this throws.
        EventSystem eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        eventSystem.enabled = false;
        if (unlockTime > 0f)
        {
            // A positive time schedules its own unlock, for example unlockTime 2 re-enables input
            // 2 s after the lock.
            StartCoroutine(UnlockScreenCoroutine(unlockTime));
        }
    }

    /// <summary>
    /// 解除触摸
    /// </summary>
    /// <returns>The screen coroutine.</returns>
    public IEnumerator UnlockScreenCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        EventSystem eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        // Toggling off and then on leaves the EventSystem enabled whatever its earlier state was.
        eventSystem.enabled = false;
        eventSystem.enabled = true;
    }

    #endregion

    #region Destory Children
    // UI销毁选项 勿动
    public static void DestroyChildren(Transform parent)
    {
        Transform childTrans = null;
        // The count is captured first. Because Destroy is deferred to the end of the frame,
        // indices stay valid and each child is visited.
        int length = parent.childCount;
        for (int i = 0; i < length; i++)
        {
            childTrans = parent.GetChild(i);
            Destroy(childTrans.gameObject);
        }
    }
    #endregion
}

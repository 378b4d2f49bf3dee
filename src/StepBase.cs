using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Base of every recipe step. The steps of a factory are sibling objects under its root, one active
/// at a time; GoStep hides this one and shows the step named for the target, which keeps its state
/// between visits. The Next button, the hint finger and the recipe menu are shared by the steps.
/// </summary>
public class StepBase : MonoBehaviour
{
    public enum Direction
    {
        Left,
        Right,
        Top,
        Bottom,
    }

    /// <summary>
    /// Hint finger; taken from the sibling "Finger" when the scene leaves it empty.
    /// </summary>
    public GameObject finger;
    public float enterTime = 1f;

    /// <summary>
    /// Called with OnNextButtonClick when the Next button shown by this step is pressed.
    /// </summary>
    protected UnityAction _nextButtonClick;

    private bool _cameOut;
    private Transform[] _oriNodes;
    private Vector3[] _oriPositions;
    private Quaternion[] _oriRotations;
    private Vector3[] _oriScales;
    private bool[] _oriActives;

    protected virtual void Start()
    {
        if (finger == null && transform.parent != null)
        {
            Transform tf = transform.parent.Find("Finger");
            if (tf != null)
            {
                finger = tf.gameObject;
            }
        }
        // The first step of a scene is shown without GoStep, so it comes out here.
        if (!_cameOut)
        {
            Comeout();
        }
    }

    /// <summary>
    /// Runs on every entry into the step; the first one records the original layout that
    /// ResetOriData puts back.
    /// </summary>
    protected virtual void Comeout()
    {
        _cameOut = true;
        if (_oriNodes == null)
        {
            _oriNodes = GetComponentsInChildren<Transform>(true);
            _oriPositions = new Vector3[_oriNodes.Length];
            _oriRotations = new Quaternion[_oriNodes.Length];
            _oriScales = new Vector3[_oriNodes.Length];
            _oriActives = new bool[_oriNodes.Length];
            for (int i = 0; i < _oriNodes.Length; i++)
            {
                _oriPositions[i] = _oriNodes[i].localPosition;
                _oriRotations[i] = _oriNodes[i].localRotation;
                _oriScales[i] = _oriNodes[i].localScale;
                _oriActives[i] = _oriNodes[i].gameObject.activeSelf;
            }
        }
    }

    /// <summary>
    /// Puts go and its children back where they were when the step first came out.
    /// </summary>
    protected virtual void ResetOriData(GameObject go)
    {
        if (_oriNodes == null)
        {
            return;
        }
        for (int i = 0; i < _oriNodes.Length; i++)
        {
            Transform node = _oriNodes[i];
            if (node == null || !node.IsChildOf(go.transform))
            {
                continue;
            }
            node.DOKill();
            node.localPosition = _oriPositions[i];
            node.localRotation = _oriRotations[i];
            node.localScale = _oriScales[i];
            node.gameObject.SetActive(_oriActives[i]);
        }
    }

    #region 步骤切换
    protected void GoStep(int step)
    {
        GoStep(step.ToString());
    }

    protected void GoStep(StepName step)
    {
        GoStep(step.ToString().Substring("Step".Length));
    }

    /// <summary>
    /// Shows the sibling named "Step" + stepName (any case): "Eat" is StepEat.
    /// </summary>
    protected void GoStep(string stepName)
    {
        StepBase next = null;
        foreach (Transform sibling in transform.parent)
        {
            if (string.Equals(sibling.name, "Step" + stepName, StringComparison.OrdinalIgnoreCase))
            {
                next = sibling.GetComponent<StepBase>();
            }
        }
        if (next == null)
        {
            Debug.LogError("No step named Step" + stepName);
            return;
        }
        gameObject.SetActive(false);
        next.gameObject.SetActive(true);
        next.Comeout();
    }

    /// <summary>
    /// Marks the recipe finished: the Next button and the hint are put away.
    /// </summary>
    protected void StepDone()
    {
        HideNextButton();
        if (finger != null)
        {
            FingerScript.HideFinger(finger);
        }
        Debug.Log("StepDone: " + SceneManager.GetActiveScene().name);
    }

    protected void GoMap()
    {
        SceneManager.LoadScene("Map");
    }
    #endregion

    #region 下一步按钮
    private Button NextButton()
    {
        GameObject canvas = GameObject.Find("Canvas");
        Transform btn = canvas == null ? null : canvas.transform.Find("NextBtn");
        return btn == null ? null : btn.GetComponent<Button>();
    }

    /// <summary>
    /// Shows the shared Next button for this step; pressing it hides it again.
    /// </summary>
    protected void ShowNextButton()
    {
        Button btn = NextButton();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(NextButtonClicked);
        btn.gameObject.SetActive(true);
    }

    protected void HideNextButton()
    {
        Button btn = NextButton();
        if (btn != null)
        {
            btn.gameObject.SetActive(false);
        }
    }

    private void NextButtonClicked()
    {
        HideNextButton();
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
        if (_nextButtonClick != null)
        {
            _nextButtonClick();
        }
        OnNextButtonClick();
    }

    protected virtual void OnNextButtonClick()
    {
    }
    #endregion

    protected void SetMenuItem(MenuUI.Ingredient ingredient)
    {
        MenuUI menu = FindObjectOfType<MenuUI>();
        if (menu != null)
        {
            menu.SetItemFinished(ingredient);
        }
    }

    /// <summary>
    /// Slides go one screen off in the given direction, then calls OnExitScene.
    /// </summary>
    protected void ExitScene(GameObject go, Direction direction)
    {
        float width = Native2dScreenUtil.GetScreenWidth();
        float height = Native2dScreenUtil.GetScreenHeight();
        Vector3 offset = Vector3.zero;
        switch (direction)
        {
            case Direction.Left:
                offset = new Vector3(-width, 0, 0);
                break;
            case Direction.Right:
                offset = new Vector3(width, 0, 0);
                break;
            case Direction.Top:
                offset = new Vector3(0, height, 0);
                break;
            case Direction.Bottom:
                offset = new Vector3(0, -height, 0);
                break;
        }
        go.transform.DOMove(go.transform.position + offset, enterTime).OnComplete(() =>
        {
            OnExitScene(go);
        });
    }

    protected virtual void OnExitScene(GameObject go)
    {
    }

    /// <summary>
    /// Shows mixing stage mixStep on mixture: the picture prefix + mixStep + suffix, fully opaque.
    /// </summary>
    protected void Mix(GameObject mixture, int mixStep, string prefix, string suffix)
    {
        mixture.SetActive(true);
        mixture.GetComponent<DynamicAsset>().url = prefix + mixStep + suffix;
        SpriteRenderer sr = mixture.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.enabled = true;
            sr.color = new Color(1, 1, 1, 1);
        }
    }

    #region 拖拽与点击
    protected void AddDragActions(GameObject go)
    {
        SpriteDrag drag = go.GetComponent<SpriteDrag>();
        drag.OnPrevBeginDragAction += OnPrevBeginDragAction;
        drag.OnBeginDragAction += OnBeginDragAction;
        drag.OnDragAction += OnDragAction;
        drag.OnEndDragAction += OnEndDragAction;
    }

    protected virtual void OnPrevBeginDragAction(SpriteDrag drag)
    {
    }

    protected virtual void OnBeginDragAction(SpriteDrag drag)
    {
    }

    protected virtual void OnDragAction(SpriteDrag drag)
    {
    }

    protected virtual void OnEndDragAction(SpriteDrag drag)
    {
    }

    protected void EnableDragAndCollider(GameObject go)
    {
        SetWithCollider<SpriteDrag>(go, true);
    }

    protected void DisableDragAndCollider(GameObject go)
    {
        SetWithCollider<SpriteDrag>(go, false);
    }

    protected void EnableTouchAndCollider(GameObject go)
    {
        SetWithCollider<SpriteTouch>(go, true);
    }

    protected void DisableTouchAndCollider(GameObject go)
    {
        SetWithCollider<SpriteTouch>(go, false);
    }

    /// <summary>
    /// Turns go's T (its drag or touch) and its collider on or off together.
    /// </summary>
    private void SetWithCollider<T>(GameObject go, bool enable) where T : Behaviour
    {
        T input = go.GetComponent<T>();
        if (input != null)
        {
            input.enabled = enable;
        }
        Collider2D col = go.GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = enable;
        }
    }

    protected void DisableDrags()
    {
        foreach (SpriteDrag drag in GetComponentsInChildren<SpriteDrag>(true))
        {
            drag.enabled = false;
        }
    }

    protected void DisableTouches()
    {
        foreach (SpriteTouch touch in GetComponentsInChildren<SpriteTouch>(true))
        {
            touch.enabled = false;
        }
    }
    #endregion

    #region 商店锁
    /// <summary>
    /// Gives item a click handle of the given type that opens the shop from the scene's shop canvas
    /// while locked, and calls OnClickItem once unlocked.
    /// </summary>
    protected ClickHandle LockItem(GameObject item, ItemType type, int index, Type clickHandleType, bool isDeco)
    {
        ClickHandle handle = item.GetComponent(clickHandleType) as ClickHandle;
        if (handle == null)
        {
            handle = item.AddComponent(clickHandleType) as ClickHandle;
        }
        handle.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
        handle.OnClick = OnClickItem;
        handle.InitLock(type, index, isDeco);
        return handle;
    }

    protected virtual void OnClickItem(GameObject item)
    {
    }

    /// <summary>
    /// Sizes the grid's content for itemCount cells in one row, growing right from its left edge.
    /// </summary>
    protected void SetGridRect(GameObject grid, int itemCount)
    {
        GridLayoutGroup layout = grid.GetComponent<GridLayoutGroup>();
        RectTransform rt = grid.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(itemCount * (layout.cellSize.x + layout.spacing.x) +
                     layout.padding.left + layout.padding.right, layout.cellSize.y);
        Vector2 pivot = new Vector2(0f, 0.5f);
        rt.pivot = pivot;
        rt.anchorMin = pivot;
        rt.anchorMax = pivot;
    }
    #endregion

    #region 粒子
    /// <summary>
    /// Each parent has one particle system, its child "Particles"; a Play shows the given kind of
    /// particle there, and a Stop stops whatever it plays.
    /// </summary>
    private void PlayParticles(string kind, Transform parent, Vector3 position)
    {
        Transform old = parent.Find("Particles");
        Particle2DSystem ps = old != null ? old.GetComponent<Particle2DSystem>() : null;
        if (ps == null)
        {
            GameObject go = new GameObject("Particles");
            go.transform.SetParent(parent);
            ps = go.AddComponent<Particle2DSystem>();
        }
        ps.particleSprite = Resources.Load<Sprite>("image/particle/" + kind);
        ps.transform.position = position;
        ps.Play();
    }

    private void StopParticles(Transform parent)
    {
        Transform tf = parent.Find("Particles");
        if (tf != null)
        {
            tf.GetComponent<Particle2DSystem>().Stop(false);
        }
    }

    protected void PlayWaterParticles(Transform parent, Vector3 position)
    {
        PlayParticles("water", parent, position);
    }

    protected void StopWaterParticles(Transform parent)
    {
        StopParticles(parent);
    }

    protected void PlayTouchSugarParticles(Transform parent, Vector3 position)
    {
        PlayParticles("sugar", parent, position);
    }

    protected void StopTouchSugarParticles(Transform parent)
    {
        StopParticles(parent);
    }

    protected void PlayPeanutsParticles(Transform parent, Vector3 position)
    {
        PlayParticles("peanuts", parent, position);
    }

    protected void PlayFreezeSuccessParticles(Transform parent)
    {
        PlayParticles("freeze_success", parent, parent.position);
    }

    protected void PlayEatParticles(Transform parent)
    {
        PlayParticles("eat", parent, parent.position);
    }
    #endregion
}

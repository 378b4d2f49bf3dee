/*
 * Turns mouse button 0 presses on a 2D collider into press, click and release events, polling the
 * input every frame. A press counts only when this object's collider is the first one found under
 * the pointer. The press can optionally be ignored when the pointer is over the UI. On button up,
 * a click is raised only if the pointer is still over the same collider, and a release is always
 * raised after a counted press.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressSwitch : MonoBehaviour {
    public LayerMask layerMask;
    public bool checkOnUGUI = true;

    [SerializeField]
    protected UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClick {get{return m_onClick;}}

    [SerializeField]
    protected UnityEvent m_onPress = new UnityEvent();
    public UnityEvent onPress { get { return m_onPress; } }

    [SerializeField]
    protected UnityEvent m_onRelease = new UnityEvent();
    public UnityEvent onRelease { get { return m_onRelease; } }

    private Collider2D m_col;
	// Use this for initialization
	void Start () {
	    m_col = GetComponent<Collider2D>();
	}
    private bool m_isDown;
    private float m_touchDownTime;
	
	// Update is called once per frame
	void Update () {
        // With no collider, or a disabled one, nothing is checked. This also holds while the
        // button is held down, so the release branch is not reached until the collider is enabled
        // again.
        if (m_col == null || !m_col.enabled)
            return;
        if (Input.GetMouseButtonDown(0))
        {
            bool isOnUI = checkOnUGUI ? InputUtil.CheckMouseOnUI() : false;
            if (!isOnUI)
            {
                // Converts the mouse position to world space through the main camera and looks for
                // colliders on layerMask. Only the first result counts as the one pressed.
                Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), layerMask);
                if (colliders != null && colliders.Length > 0)
                {
                    if (colliders[0] == m_col)
                    {
                        m_isDown = true;
                        m_touchDownTime = Time.realtimeSinceStartup;
                        m_onPress.Invoke();
                    }
                }
            }
        }
        if(m_isDown && Input.GetMouseButtonUp(0))
        {
            Collider2D[] colliders = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), layerMask);
            if (colliders != null && colliders.Length > 0)
            {
                if (colliders[0] == m_col)
                {
                    m_onClick.Invoke();
                }
            }
            // The release always follows a counted press, even when the click was cancelled by
            // moving off the collider.
            m_isDown = false;
            m_onRelease.Invoke();
        }
	}
}

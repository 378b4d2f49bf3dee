/*
 * Plays a one-off slide-in for scroll content from its rightmost offset back to the left edge.
 * ScrollToLeft puts the content in its starting state, and Update moves it linearly over the
 * chosen time. A lazily created singleton holds the state of the one active scroll.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectHelper : MonoBehaviour
{
    /// <summary>
    /// 首张滑入滚动视图所需要的时间
    /// </summary>
    float totalScrollTime = 0.5f;
    private static ScrollRectHelper _instance;
    public static ScrollRectHelper instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("[SrollRectHelper]");
                _instance = go.AddComponent<ScrollRectHelper>();
            }
            return _instance;
        }
    }

    private float deltaPosX;//偏移的X
    private float countTime;//剩余滚动时间
    private RectTransform scrollRect;
    private RectTransform content;
    private bool beginScroll = false;//是否开始滚动
    private Vector3 tempPos = Vector3.zero;
    /// <summary>
    /// 滚动到最左
    /// </summary>
    public void ScrollToLeft(RectTransform rect, RectTransform content, float time = 1.5f)
    {
        Vector2 v;
        v.x = 0;
        v.y = 0.5f;
        // Pivot and anchors are set to the middle of the left edge, so an x of 0 aligns the left
        // edges of content and viewport.
        content.pivot = v;
        content.anchorMin = v;
        content.anchorMax = v;
        tempPos = content.anchoredPosition;
        // Makes the right edges line up. For example, a viewport 800 wide and content 2000 wide
        // give x = -1200.
        tempPos.x = rect.rect.width - content.rect.width;
        content.anchoredPosition = tempPos;

        this.scrollRect = rect;
        this.content = content;
        this.totalScrollTime = time;
        this.countTime = totalScrollTime;
        deltaPosX = tempPos.x;
        beginScroll = true;
        // Locks the screen for half a second less than the scroll lasts.
        UIManager.instance.LockScreen(totalScrollTime-0.5f);
    }

    void Update()
    {
        if (beginScroll)
        {
            countTime -= Time.deltaTime;
            if(countTime >0)
            {
                // Moves the offset toward zero in proportion to the remaining time. With a start
                // of -1200 and 0.75 of 1.5 seconds left, x is -600.
                content.anchoredPosition = new Vector2(tempPos.x * countTime / totalScrollTime, tempPos.y);
            }
            else
            {
                // Snaps exactly to 0 at the end, so the last frame's overshoot leaves no gap.
                content.anchoredPosition = new Vector2(0, tempPos.y);
                beginScroll = false;
            }
        }
    }
}

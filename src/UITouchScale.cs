/*
 * Adds press feedback to a UI element. On pointer down it fires onTouchDown, can run a DOTween
 * squash or pulse on the target, and can play a sound. On click it fires onTouchClick. Both
 * handlers first check that this component is enabled, and that any Button or Toggle found on the
 * target in Start is enabled and interactable. The click sound plays at most once per tap, either
 * on down or on click, depending on downPlaySound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

[DisallowMultipleComponent]
public class UITouchScale : MonoBehaviour, IPointerDownHandler, IPointerClickHandler {
    public Transform target;
    public float changeScale = 0.14f;
    public float during = 0.5f;
    public bool onlyScale;
    public bool animable = true;
    public Vector3 baseScale = Vector3.one;

    private Button m_btn;
    private Toggle m_Toggle;
    public UnityEvent onTouchDown;  //按下的時候
    public UnityEvent onTouchClick; //點擊完畢
    public bool downPlaySound;
    public string clickSound = "UI/button_common";

    /// <summary>
    /// Falls back to this object's transform so target is set afterwards. The Button and Toggle are
    /// looked up on target, which need not be this object.
    /// </summary>
    void Start(){
		if (!target){
			target = transform;
		}
		m_btn = target.GetComponent<Button>();
		m_Toggle = target.GetComponent<Toggle>();
	}

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData){
        if (CheckEnable()){
            onTouchDown.Invoke();
            if (animable){
                Anim();
            }
            if (downPlaySound && !string.IsNullOrEmpty(clickSound)){
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
        }
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData){
        if (CheckEnable()){
            if (!downPlaySound && !string.IsNullOrEmpty(clickSound)){
                AudioManager.Instance.PlaySoundEffect(clickSound);
            }
            onTouchClick.Invoke();
        }
    }

    /// <summary>
    /// A missing Button or Toggle does not block input, so an element with neither responds
    /// whenever this component is enabled.
    /// </summary>
    private bool CheckEnable() {
        if (!enabled){
            return false;
        }

        if (m_Toggle != null) {
            if (!m_Toggle.IsInteractable() || !m_Toggle.enabled) {
                return false;
            }
        }

        if (m_btn != null) {
            if (!m_btn.IsInteractable() || !m_btn.enabled) {
                return false;
            }
        }
        return true;
    }

    public void Anim(){
        if (onlyScale){
            Sequence sequence = DOTween.Sequence();
            // Uniform pulse: with baseScale (1,1,1), changeScale 0.14 and during 0.5, it grows to
            // 1.14 in 0.25s, then returns in 0.25s with z forced to 1.
            sequence.Append(target.DOScale(baseScale * (1f + changeScale), during / 2));
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 2));
            sequence.Play();
        }else{
            Sequence sequence = DOTween.Sequence();
            // The sign of x*y detects a mirrored axis. For baseScale (-1,1), the else branch gives
            // (-1.14,0.86) then (-0.86,1.14), the same visual squash that (1.14,0.86) then
            // (0.86,1.14) gives on an unmirrored element.
            if (baseScale.x * baseScale.y > 0){
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y - changeScale, 1), during / 4));
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y + changeScale, 1), during / 4));
            }else{
                sequence.Append(target.DOScale(new Vector3(baseScale.x - changeScale, baseScale.y - changeScale, 1), during / 4));
                sequence.Append(target.DOScale(new Vector3(baseScale.x + changeScale, baseScale.y + changeScale, 1), during / 4));
            }
            // Settle step. The three steps last during/4 + during/4 + during/3, so 5/6 of during
            // in total, about 0.42s for 0.5.
            sequence.Append(target.DOScale(new Vector3(baseScale.x, baseScale.y, 1), during / 3));
            sequence.Play();
        }
    }
}

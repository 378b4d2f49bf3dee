/*
 * Drives a looping hint finger with DOTween: every Show first kills the finger's tweens, moves it
 * to the start point on its own z and records it as the current finger. Each animation then loops
 * without end until HideFinger kills it.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Animates the hint finger: bobbing over a point, sliding or jumping from one point to another,
/// over and over until it is hidden.
/// </summary>
public static class FingerScript
{
    /// <summary>
    /// The finger last shown, which HideFinger() hides when given none.
    /// </summary>
    private static GameObject _current;

    private static void Show(Transform finger, Vector3 position)
    {
        // Killing the tweens first keeps an earlier hint from fighting with the new one.
        finger.DOKill();
        finger.position = new Vector3(position.x, position.y, finger.position.z);
        finger.gameObject.SetActive(true);
        _current = finger.gameObject;
    }

    public static void doUpdownFinger(Transform finger, Vector3 position)
    {
        Show(finger, position);
        // The sequence targets the finger, so DOKill on the finger's transform also stops this
        // sequence.
        Sequence s = DOTween.Sequence().SetTarget(finger);
        // Each cycle rises 0.3 in 0.4 s and falls back in 0.4 s, so one cycle takes 0.8 s.
        s.Append(finger.DOMoveY(position.y + 0.3f, 0.4f));
        s.Append(finger.DOMoveY(position.y, 0.4f));
        s.SetLoops(-1);
    }

    public static void doMoveFinger(Transform finger, Vector3 from, Vector3 to, float duration)
    {
        Show(finger, from);
        Sequence s = DOTween.Sequence().SetTarget(finger);
        s.Append(finger.DOMove(new Vector3(to.x, to.y, finger.position.z), duration));
        s.AppendInterval(0.3f);
        // After the move and a 0.3 s pause, the finger snaps back to the start so the next loop
        // begins there.
        s.AppendCallback(() => finger.position = new Vector3(from.x, from.y, finger.position.z));
        s.SetLoops(-1);
    }

    public static void doJumpFinger(Transform finger, Vector3 from, Vector3 to, float duration)
    {
        Show(finger, from);
        Sequence s = DOTween.Sequence().SetTarget(finger);
        // One jump reaches a height of 1 and lands on the target, keeping the finger's own z.
        s.Append(finger.DOJump(new Vector3(to.x, to.y, finger.position.z), 1f, 1, duration));
        s.AppendInterval(0.3f);
        s.AppendCallback(() => finger.position = new Vector3(from.x, from.y, finger.position.z));
        s.SetLoops(-1);
    }

    public static void HideFinger(GameObject finger = null)
    {
        if (finger == null)
        {
            finger = _current;
        }
        if (finger == null)
        {
            return;
        }
        finger.transform.DOKill();
        finger.SetActive(false);
    }
}

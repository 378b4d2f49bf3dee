/*
 * Times stirring over a pot. While the dragged tool hovers over a collider named "pot", it spins
 * the ball transform, loops a mixing sound and adds frame time to a counter. It reports each stage
 * to the parent object through SendMessage. Leaving the pot or ending the drag stops the spin and
 * sound but keeps the counted time.
 */
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Plugins.Options;

// 巧克力棒  搅拌器
public class BlenderForchocolate : MonoBehaviour
{

	public Transform ball;

	public DynamicAsset chocolateInBowl;

	/// <summary>
	/// Seconds of hover time over the pot needed before OnFinished is sent.
	/// </summary>
	float _totalTime = 8;
	float _timePass = 0f;

	bool _isBlending = false;

	/// <summary>
	/// Multiplier for the next checkpoint; checkpoints fall at 2, 4, 6 and 8 seconds.
	/// </summary>
	int _step = 1;

	Sequence _seq;

	SpriteDrag _drag;

	bool _hasPlayedVoice = false;

	// Use this for initialization
	void Start ()
	{
		_drag = gameObject.GetComponent<SpriteDrag> ();
		_drag.OnEndDragAction += OnDragEnd;
	}

	public void OnDragEnd (SpriteDrag drag)
	{
		// Kills the loop without completing it, so the ball stops at its current angle; the next
		// hover resets the rotation and starts a fresh loop.
		_seq.Kill (false);

		_isBlending = false;
		AudioManager.Instance.StopMusicByPath (AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
		transform.parent.gameObject.SendMessage ("OnEndDrag");
	}

	public void OnHover (Collider2D[] cols)
	{
		foreach (Collider2D col in cols) {
			if (col.name == "pot") {
				if (!_isBlending) {
					_isBlending = true;
					ball.rotation = new Quaternion ();
					_seq = DOTween.Sequence ();
					// Two 0.5 s linear half-turns, looped forever, give one full turn per second;
					// a single DORotate from 0 straight to 360 would take the shortest path and
					// not turn.
					_seq.Append (ball.DORotate (new Vector3 (0, 0, 180), 0.5f).SetEase (Ease.Linear));
					_seq.Append (ball.DORotate (new Vector3 (0, 0, 360), 0.5f).SetEase (Ease.Linear));
					_seq.SetLoops (-1);

					AudioManager.Instance.PlayMusic (AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));

					if (!_hasPlayedVoice) {
						_hasPlayedVoice = true;
						AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Keep stirring until its even.mp3"));
					}
				}
				transform.parent.gameObject.SendMessage ("OnHover");
				// Only time over the pot counts as stirring.
				_timePass += Time.deltaTime;
				// With _step at 4 the checkpoint is 8 s, so the frame that reaches 8 s sends the
				// fourth OnChangeChocolate and then OnFinished in the same call.
				if (_timePass >= 2 * _step) {
					++_step;
					transform.parent.gameObject.SendMessage ("OnChangeChocolate");
				}
				if (_totalTime <= _timePass) {
					_drag.enabled = false;
					AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Good job.mp3"));
					AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Ding.mp3"));
					AudioManager.Instance.StopMusicByPath (AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
					transform.parent.gameObject.SendMessage ("OnFinished");
				}
			}
		}
	}

	public void OnHoverOut ()
	{
		_seq.Kill (false);
		_isBlending = false;
		AudioManager.Instance.StopMusicByPath (AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
		transform.parent.gameObject.SendMessage ("OnHoverOut");
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

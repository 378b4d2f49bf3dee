/*
 * Runs the stirring step. Only time spent dragging the stirrer inside col with the mouse button
 * held counts toward the 8 seconds needed. While stirring, a looping rotation, a mixing sound and
 * water particles run. Leaving the area, releasing, or finishing tears them down, and progress
 * survives pauses because _timePass is never reset.
 */
using UnityEngine;
using DG.Tweening;
namespace Pretzel{
public class Step5 : StepBase {
 
	public Transform ball;

	public SpriteDrag drag;

	public BoxCollider2D col;
 
	public DynamicAsset asset;

	public Transform waterinBowl;

	public ProccessBar pb;

	Sequence _seq;

	bool _isRorating;

	float _timePass;
	/// <summary>
	/// Seconds of stirring needed; checkProccess divides elapsed time by it to fill the bar.
	/// </summary>
	float _timeNeed=8;

	bool _isFinished;
	int _stepNow=0;

	bool _isPlayedVocie;

	// Use this for initialization
	void Start () {

		DisableDragAndCollider (drag.gameObject);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Robot.mp3"),1f);
		drag.transform.DOMoveX (0, 1,false).OnComplete (() => {

			EnableDragAndCollider (drag.gameObject);

		});
	}
	public void checkProccess(){

		// Advances one batter image per 2 s of stirring: image 0 on the first stirring frame, 1 at
		// 2 s, 2 at 4 s, and at most one step per call.
		if (_stepNow*2f <= _timePass) {

			asset.gameObject.SetActive (true);

			asset.url = "5pretzel_cut/4/batter0_" + _stepNow + ".png";
			if (waterinBowl.gameObject.activeSelf) {

				waterinBowl.gameObject.SetActive (false);
			}
			_stepNow++;
		}
		pb.SetProccess (_timePass / _timeNeed);
	}
	 

	// Update is called once per frame
	void Update () {

		if (!_isFinished) {

			if (drag.isDragging) {
				if (Input.GetMouseButton (0)) {
					if (col.OverlapPoint (drag.triggerPos.position)) {

						if (!_isRorating) {
							_isRorating = true;
							// The voice-over and progress bar appear only on the first stir, not
							// on each resume.
							if (!_isPlayedVocie) {
								_isPlayedVocie = true;
								AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath ("Keep stirring until its nice and smooth.mp3"),1f);
								pb.gameObject.SetActive(true);

							}
							AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"),1f,true);
							 
							_seq = DOTween.Sequence ();
							// Two linear 0.5 s half-turns, looped without end by -1, give one full
							// turn per second until the sequence is killed.
							_seq.Append (ball.DORotate (new Vector3 (0, 0, 180), 0.5f).SetEase (Ease.Linear));
							_seq.Append (ball.DORotate (new Vector3 (0, 0, 360), 0.5f).SetEase (Ease.Linear));
							_seq.SetLoops (-1);
							PlayWaterParticles (transform, waterinBowl.position);
						}

						_timePass += Time.deltaTime;
						checkProccess ();
						if (_timePass >=	_timeNeed) {
							_isFinished = true;

						}

					} else {
						// The same teardown is repeated in the branches below: stop the sound and
						// particles, reset the ball's rotation, and kill the loop.
						if (_isRorating) {
							AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
							_isRorating = false;
							StopWaterParticles (transform);
							ball.rotation = new Quaternion ();
							_seq.Kill (false);
							ball.DOKill (false);

						}
					}

				} else {
					if (_isRorating) {
						_isRorating = false;
						AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
						StopWaterParticles (transform);
						ball.rotation = new Quaternion ();
						_seq.Kill (false);
						ball.DOKill (false);

					}

				}
			} else {

				if (_isRorating) {
					_isRorating = false;
					AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
					StopWaterParticles (transform);
					ball.rotation = new Quaternion ();
					_seq.Kill (false);
					ball.DOKill (false);

				}
			}


		} else {

			// Runs once after finishing, because _isRorating was still true from the last stirring
			// frame. It tears down the stir and then ends the step.
			if (_isRorating) {
				_isRorating = false;
				AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Liquid mixing.mp3"));
				StopWaterParticles (transform);
				ball.rotation = new Quaternion ();
				_seq.Kill (false);
				ball.DOKill (false);



				DisableDragAndCollider (drag.gameObject);
				ExitScene (drag.gameObject, Direction.Right);
				ShowNextButton ();

			}
		}
	}
	protected override void OnNextButtonClick(){
		
		GoStep (6);
	}


}
}

/*
 * Runs the baking step. The plate slides into its slot before the oven accepts touches, and
 * closing the door brings in the banner with two knobs; setting both knobs starts the bake.
 * StartOven turns the small time dial for 4 s and swaps in the baked pretzel image. It then
 * returns the door and the plate to the positions saved in Start and shows the next button.
 */
using UnityEngine;
using DG.Tweening;

namespace Pretzel
{
    public class Step11 : StepBase 
	{

		public Transform plate;

		public Transform platePosition;

		public DynamicAsset assetFlour;

		public GameObject Oven;

		public Transform banner;

		public Transform door;

		public Transform btnForTemperature;

		public Transform btnForTime;

		public Transform btnForTemperatureSmall;

		public Transform btnForTimeSmall;

		public Particle2DSystem ps;

		public Particle2DSystem psFinish;

		/// <summary>
		/// Each knob can be set only once; a repeat call returns at once.
		/// </summary>
		bool _isSetTemperature = false;

		bool _isSetTime = false;

		/// <summary>
		/// Number of knobs set so far; baking starts when it reaches 2.
		/// </summary>
		int _step = 0;

		/// <summary>
		/// True while a knob is turning, which blocks the other knob until the turn finishes.
		/// </summary>
		bool _isDoing = false;

		Vector3 _doorPos;

		Vector3 _platePos;

		// Use this for initialization
		void Start ()
		{
			DisableTouchAndCollider (Oven);

			// Saved before any tween moves them, so StartOven can send them back.
			_doorPos = door.position;
			_platePos = plate.position;

			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Now bake your food about 30 minutes.mp3"));
			plate.DOMove (platePosition.position, 0.5f).OnComplete (() => {
				EnableTouchAndCollider (Oven);
			});

		}

		public void OnCloseDoor ()
		{
			DisableTouchAndCollider (Oven);
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Open and close door.mp3"));
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Great.mp3"));
			door.DOMove (Vector3.zero, 0.5f).OnComplete (() => {
				banner.DOScale(Vector3.one, 0.5f);
			});
		}

		public void OnSetTemperature (GameObject go)
		{
			if (_isSetTemperature || _isDoing) {
				return;
			}
			// go is an optional object to hide; null is allowed.
			if (go != null) {
				go.SetActive (false);
			}
			_isDoing = true;
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Clock wind-up.mp3"));
			btnForTemperatureSmall.DORotate (new Vector3 (0, 0, -180), 1);
			btnForTemperature.DORotate (new Vector3 (0, 0, -180), 1).OnComplete (() => {
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Ding.mp3"));
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Well done.mp3"));
				// _step was already raised when the tween began, so it counts this knob. Setting
				// temperature first leaves _step at 1 and nothing happens; the time knob then
				// makes it 2, and its completion shrinks the banner and starts the oven.
				if (_step >= 2) {
					banner.DOScale (Vector3.zero, 0.5f).OnComplete(() => {
						StartOven();
					});
				}
				_isDoing = false;
			});
			_isSetTemperature = true;
			++_step;
		}

		public void StartOven ()
		{
			ps.Play();
			AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"));
			// This 4 s turn of the small time dial sets how long baking lasts before the finish
			// sequence.
			btnForTimeSmall.DORotate(new Vector3(0, 0, 360), 4).OnComplete(() => {
				ps.Stop(false);
				assetFlour.url = "5pretzel_cut/11/pretzel1.png";
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"));
				AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
				// The door opens first, then the plate returns, then the finish burst plays.
				door.DOMove(_doorPos, 0.5f).OnComplete(() => {
					plate.DOMove(_platePos, 0.5f).OnComplete(() => {
						psFinish.Play();
						plate.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f);
						ShowNextButton();
					});

				});

			});
		}

		protected override void OnNextButtonClick ()
		{
			GoStep (12);
		}

		public void OnSetTime (GameObject go)
		{
			if (_isSetTime || _isDoing) {
				return;
			}
			if (go != null) {
				go.SetActive (false);
			}
			_isDoing = true;
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Clock wind-up.mp3"));
			btnForTimeSmall.DORotate (new Vector3 (0, 0, -180), 1);
			btnForTime.DORotate (new Vector3 (0, 0, -180), 1).OnComplete (() => {
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Ding.mp3"));
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Well done.mp3"));

				// Same rule as for temperature: whichever knob is set second starts the oven.
				if (_step >= 2) {
					banner.DOScale (Vector3.zero, 0.5f).OnComplete(() => {
						StartOven();
					});
				}
				_isDoing = false;
			});
			_isSetTime = true;
			++_step;
		}

		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}

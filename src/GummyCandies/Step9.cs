/*
 * Runs a freezer step. Tapping the door closes it and enables the start button. Starting adds 0.01
 * to a slider every 0.1 s: at 0.7 or more the mold counts as frozen, at 0.85 or more it counts as
 * over-frozen with warnings, and at 1 the machine stops itself. Stopping, by button or at 1, opens
 * the door and lowers the mold. Success shows particles and the next button; failure resets the
 * flags and door sprite and re-enters the step. The flags below are shared by these callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace GummyCandies
{
	public class Step9 : StepBaseGummyCandies
	{
		public GameObject mold;
		public GameObject machineDoor;
		public GameObject machineBtn;
		public GameObject freeze;
		public GameObject[] waterInBowl;
		public GameObject progress;
		public GameObject statesOk;
		/// <summary>
		/// This is the y that GetMoldFromMachine returns the mold to; PutMoldToMachine overwrites
		/// it with the mold's current position.
		/// </summary>
		private Vector3 moldOriPos = new Vector3(0,-2.6f,0);

		/// <summary>
		/// Decides whether the start button stops or starts the machine.
		/// </summary>
		private bool machingWorking;
		private Vector3 machineDoorOpenPos;

		/// <summary>
		/// Set true only inside the 0.7 to 0.85 band, and false at 0.85 and above. It is read when
		/// the mold comes out.
		/// </summary>
		private bool frozenSuccess;

		/// <summary>
		/// These two keep the success and warning sounds to once per run; ResetOriData clears them.
		/// </summary>
		private bool playSuccess;
		private bool playWarning;
		private string machineDoorUrl;

		protected override void Start()
		{
			base.Start();
			// The door's sprite url is cached so ResetOriData can restore it after Progressing
			// swaps in the frozen door.
			machineDoorUrl = machineDoor.GetComponent<DynamicAsset>().url;
			EnableTouchAndCollider(machineDoor);
			FingerScript.doUpdownFinger(finger.transform, new Vector3(machineBtn.transform.position.x,2,0));
		}

		protected override void Comeout()
		{
			base.Comeout();
			// Init must run first, because the mold url is built from gameInstance's moldName and
			// jello.
			Init();
			EnableTouchAndCollider(machineDoor);
			mold.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/8/modle"+gameInstance.moldName+"_gummy"+gameInstance.jello+"_0.png";
			progress.GetComponent<Slider>().value = 0;
		}

		protected override void ResetOriData(GameObject go)
		{
			base.ResetOriData(go);
			frozenSuccess = false;
			playSuccess = false;
			playWarning = false;
			machingWorking = false;
			statesOk.SetActive(false);
			freeze.SetActive(false);
			machineDoor.GetComponent<DynamicAsset>().url = machineDoorUrl;
		}

		void Update()
		{
		}

		public void OnClickSingle(GameObject go)
		{
			Debug.Log("go.name: "+go.name);
			switch(go.name)
			{
				case "MachineStartBtn":
					DisableTouchAndCollider(machineBtn);
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Press keyboard.mp3",true));
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Sweet.mp3",true));
					// The same button toggles the machine. The finger hint is hidden only when
					// starting.
					if(machingWorking)
					{
						StopMachine();
					}
					else
					{
						StartMachine();
						FingerScript.HideFinger(finger);
					}
					break;
				case "MachineDoor":
					CloseMachineDoor();
					FingerScript.HideFinger(finger);
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3",true));
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3",true));
					break;
				default:
					break;
			}
		}

		private void PutMoldToMachine()
		{
			moldOriPos = mold.transform.position;
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval(1f);
			sequence.Append(mold.transform.DOMoveY(0.5f,1f)).OnComplete(() =>
			{
				// TransformPoint(Vector3.zero) gives the button's world position; the hint is
				// placed 2 units above it.
				Vector3 pos = machineBtn.transform.TransformPoint(Vector3.zero);
				pos = new Vector3(pos.x,pos.y + 2f,0);	
				EnableTouchAndCollider(machineDoor);
				FingerScript.doUpdownFinger(finger.transform,pos);
			});
		}

		private void GetMoldFromMachine()
		{
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval(0.2f);
			sequence.Append(mold.transform.DOMoveY(moldOriPos.y,1f));
			// Runs after the 0.2 s wait and the 1 s move, so the outcome is shown only once the
			// mold is back in place.
			sequence.AppendCallback(()=>
			{
				if(frozenSuccess)
				{
					PlayFreezeSuccessParticles(mold.transform);
					ShowNextButton();
				}
				else
				{
					// On failure, the flags, state icon, frost and door sprite are reset, then
					// Comeout makes the door tappable again for another try.
					ResetOriData(gameObject);
					Comeout();
				}
			});
		}

		private void CloseMachineDoor()
		{
			DisableTouchAndCollider(machineDoor);
			// The open x is recorded here so OpenMachineDoor can slide the door back to it.
			machineDoorOpenPos = machineDoor.transform.position;
			machineDoor.transform.DOMoveX(0,1f).OnComplete(() =>
			{
				
				// The start button becomes tappable only once the door has finished closing.
				EnableTouchAndCollider(machineBtn);
				Vector3 pos = machineBtn.transform.TransformPoint(Vector3.zero);
				FingerScript.doUpdownFinger(finger.transform,pos);
			});
		}

		private void OpenMachineDoor()
		{
			DisableTouchAndCollider(machineBtn);
			AudioManager.Instance.StopSoundEffect(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3",true));
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3",true));
			// The "Good job" voice plays only when the mold left the machine within the success
			// band.
			if(frozenSuccess)
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3",true));
			machineDoor.transform.DOMoveX(machineDoorOpenPos.x,1f).OnComplete(() =>
			{
				GetMoldFromMachine();
			});
		}

		private void Progressing()
		{
			Debug.Log("Progressing");
			// At 0.01 every 0.1 s after a 1 s delay, the slider reaches 0.7 after about 70 ticks
			// (about 8 s), 0.85 after about 85 ticks, and 1 after about 100 ticks (about 11 s).
			progress.GetComponent<Slider>().value += 0.01f;
			float value = progress.GetComponent<Slider>().value;
			// Thresholds are checked from highest to lowest, so each tick falls into exactly one
			// band.
			if(value >= 1f)
			{
				frozenSuccess = false;
				StopMachine();
			}
			else if(value >= 0.85f)
			{
				if(!playWarning)
				{
					playWarning = true;
					// The warning loops as music; StopMachine stops it by the same path.
					AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3",true),1,true);
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ice craking.mp3",true));
				}

				// The door sprite and frost are set on every tick in this band; ResetOriData
				// restores the door url.
				machineDoor.GetComponent<DynamicAsset>().url = "icecream_cut/18/door2.png";
				freeze.SetActive(true);
				frozenSuccess = false;
			}
			else if(value >= 0.7f)
			{
				// This body runs on every tick from 0.7 up to 0.85, about 15 times. Only the
				// sounds are kept to once, by playSuccess.
				UIManager.instance.UnlockScreen();
				statesOk.SetActive(true);
				EnableTouchAndCollider(machineBtn);
				frozenSuccess = true;
				mold.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/8/modle"+gameInstance.moldName+"_gummy"+gameInstance.jello+"_1.png";	

				if(!playSuccess)
				{
					playSuccess = true;
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3",true));
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3",true));
				}

			}
		}

		private void StartMachine()
		{	
			AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3",true),1,true);
			machingWorking = true;
			machineBtn.GetComponent<DynamicAsset>().url = "icecream_cut/18/off.png";
			progress.GetComponent<Slider>().value = 0;
			// Progressing is invoked by its name as a string, so renaming the method would stop
			// the ticks without a compile error.
			InvokeRepeating("Progressing",1f,0.1f);
		}

		private void StopMachine()
		{
			AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3",true));
			AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3",true));
			machingWorking = false;
			machineBtn.GetComponent<DynamicAsset>().url = "icecream_cut/18/on1.png";
			// Ticks are cancelled before the door opens, so the slider and flags freeze at their
			// value when stopped.
			CancelInvoke("Progressing");
			OpenMachineDoor();
		}

		protected override void OnNextButtonClick()
		{
			GoStep(10);
		}

	}
}

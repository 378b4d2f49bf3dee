/*
 * Mixes the ingredients into a jello mixture while an agitator runs. Start slides the arm in and
 * makes it draggable. OnAgitatorOn starts a repeating Mix call every 0.1 seconds, and
 * OnAgitatorOff cancels it. mixTime is never reset, so mixing time adds up across on/off cycles.
 * The 8-second total is split into three stages: stage 0 cross-fades the ingredients into the
 * first mixture image, stages 1 and 2 swap mixture images, and reaching stage 3 ends the step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GummyCandies
{
    public class Step6 : StepBaseGummyCandies
    {
        public GameObject arm;
		public GameObject ball;
        public GameObject mixture;
        public GameObject ingredients;
        public GameObject jello;
		public ProccessBar proccessBar;

		private float mixTime = 0;
        private const float mixRate = 0.1f;
		private const float maxMixTime = 8f;
		private const int maxMixStep = 3;
		private bool playingMixMusic = false;

        // Use this for initialization
        protected override void Start()
		{
            base.Start();
            Init();
            // Uses the flavour index chosen in Step5.
            jello.GetComponent<DynamicAsset>().url =
                "3gummy_candies_cut/4/jello" + gameInstance.jello+"_1.png";
			Vector3 pre_pos = arm.transform.position;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
			arm.transform.DOMove(new Vector3(pre_pos.x, 2.5f, 0), enterTime);
			EnableDragAndCollider(arm);

		}

		// Update is called once per frame
		void Update()
		{
		}


		void Mix()
		{
			// The increment equals the repeat interval, so mixTime roughly tracks seconds of
			// mixing.
			mixTime += mixRate; 
			// Each stage lasts 8/3, about 2.67. For example, a mixTime of 2.7 gives stage 1, and
			// 8.0 gives stage 3, which finishes.
			int mixStep = ((int)(mixTime / (maxMixTime / maxMixStep)));
			string folderPath = "3gummy_candies_cut/5/mixture" + gameInstance.jello+"_";
			string extension = ".png";
			Debug.Log("step " + mixStep + " in " + maxMixStep);

			if (mixStep == 0)
			{
				// Fraction through stage 0. At a mixTime of about 1.33 it is 0.5, so the
				// ingredients and the mixture are each half transparent.
				float progress = mixTime / (maxMixTime / maxMixStep);
				for (int i = 0; i < ingredients.transform.childCount; i++)
				{
					GameObject child = ingredients.transform.GetChild(i).gameObject;
					if (child.GetComponent<SpriteRenderer>() != null)
					{
						child.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1 - progress);
					}
				}
				mixture.SetActive(true);
				mixture.GetComponent<SpriteRenderer>().enabled = true;
				mixture.GetComponent<DynamicAsset>().url = folderPath + mixStep + extension;
				mixture.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, progress);
			}
			else if (mixStep >= maxMixStep)
			{
				// Stops the repeating calls, so this finishing branch runs once per
				// InvokeRepeating.
				CancelInvoke("Mix");
				ShowNextButton();
				DisableDragAndCollider(arm);
				ExitScene(arm, StepBase.Direction.Top);
				AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
			}
			else
			{
				Mix(mixture, mixStep, folderPath, extension);
			}

			// Runs in every branch. After the final call the bar gets a value at or just above 1.
			proccessBar.SetProccess(mixTime / maxMixTime);
		}

		public void OnAgitatorOn()
		{
			Debug.Log("OnAgitatorOn");
			ball.GetComponent<RotationAction>().enabled = true;
			// Zero delay makes the first Mix run immediately.
			InvokeRepeating("Mix", 0f, mixRate);

			// The flag keeps the looping mixing music from being started again while it is already
			// playing. OnAgitatorOff clears the flag.
			if (!playingMixMusic)
			{
				playingMixMusic = true;
				AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"), 1, true, false);
			}
            PlayWaterParticles(arm.transform, ball.transform.position);

        }

		public void OnAgitatorOff()
		{
			Debug.Log("OnAgitatorOff");
			ball.GetComponent<RotationAction>().enabled = false;
			CancelInvoke("Mix");
            StopWaterParticles(arm.transform);
            playingMixMusic = false;
			AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
		}
		
		protected override void OnNextButtonClick()
		{
			GoStep(7);
		}

	}

}

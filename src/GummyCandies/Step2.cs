/*
 * Runs the water step: dragging the tap starts it, and a looping bubble sound and the tap
 * animation play while the water in the pot fades to full white over two seconds. The tap then
 * leaves, 400 ml of water is recorded in the menu, and the next button leads to step 3.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;

namespace GummyCandies
{
    public class Step2 : StepBase
    {
        public GameObject tap;
        public TextureSwitch tapAnim;
        public GameObject waterInPot;
        public GameObject waterLiquid;

		protected override void Start()
        {
            base.Start();
            AddDragActions(tap);
            EnableDragAndCollider(tap);
            FingerScript.doMoveFinger(finger.transform, waterLiquid.transform.position + new Vector3(0, 2f), waterLiquid.transform.position + new Vector3(0, -2f), 1.4f);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Firstly, add 400 mililliter water into the bowl.mp3"));
        }

        void Update()
        {
        }

		public void OnStartWater(GameObject go)
		{
            // Drag is disabled on the first call, so the sequence runs once.
            DisableDragAndCollider(go);
			tap.transform.DOMove(new Vector3(0, 4, 0), 0.5f).OnComplete(() => {
				AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"), 1, true);
				waterLiquid.GetComponent<SpriteRenderer>().enabled = true;
	            DisableDragAndCollider(tap);
				FingerScript.HideFinger(finger);
				tapAnim.gameObject.SetActive(true);
				tapAnim.Play();
				// The colour tween of the water sprite to opaque white sets the fill time, and
				// every later step waits for it.
				waterInPot.GetComponent<SpriteRenderer>().DOColor(new Color(1, 1, 1, 1), 2).OnComplete(() =>
	            {
					tapAnim.Stop();
					tapAnim.gameObject.SetActive(false);

					ExitScene(tap, Direction.Top);

					SetMenuItem(MenuUI.Ingredient.water400ml);
					ShowNextButton();
					// Stops the looping bubble music by the same path it was started with.
					AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"));
	                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
				});
			});
		}

        void OnNextStep()
        {
        }



        protected override void OnNextButtonClick()
        {
            OnNextStep();
            GoStep(3);
        }



    }
}

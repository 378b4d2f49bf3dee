/*
 * Runs the weighing step: the box slides in and a finger hint points from it to the scale. When
 * the player drops the box, it snaps onto the scale and the dial turns to a reading based on the
 * child count of the pot found under Step12. The dial turns back to a small angle when the box
 * leaves the scale, and the next button appears shortly after weighing.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;

namespace GummyCandies
{
    public class Step13 : StepBaseGummyCandies
    {
        public GameObject box;
        public GameObject weightCounter;


        protected override void Start()
        {
            base.Start();
            Init();
            AddDragActions(box);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
			Vector3 boxOriPos = box.transform.position;
			// Drag is enabled only after the entry tween, and the hint starts from the box's final
			// position.
			box.transform.DOMove(new Vector3(-1.79f, boxOriPos.y, 0), enterTime).OnComplete(() =>
			{
                EnableDragAndCollider(box);
                FingerScript.doJumpFinger(finger.transform, box.transform.position, weightCounter.transform.position, 1.4f);

			});
        }

        void Update()
        {
        }

		public void OnWeighingMeter(GameObject go)
        {
            Collider2D target = go.GetComponent<ColliderEvent>().colliderTarget;
            if(target.name == "Box")
            {
			}

        }

		public void OffWeighingMeter(GameObject go)
		{
			Collider2D target = go.GetComponent<ColliderEvent>().colliderTarget;
			if (target.name == "Box")
			{
				// Turns the dial back to -10 degrees when the box leaves the scale.
				weightCounter.transform.DORotate(new Vector3(0, 0, -10), 0.5f);
			}
		}

		protected override void OnPrevBeginDragAction(SpriteDrag drag)
        {

        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
        }

        protected override void OnDragAction(SpriteDrag drag)
        {

        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
			// Any drop places the box at the same spot on the scale. Drag is disabled at once, so
			// the box cannot be moved again during the tween.
			box.transform.DOMove(new Vector3(1.85f, 0.97f, 0), 0.5f).OnComplete(()=> {
                FingerScript.HideFinger(finger);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Bread fall.mp3"));
				WeighingMeter();
			});
			DisableDragAndCollider(box);

		}

		void WeighingMeter()
		{
			float changeAngleDuration = 0.5f;
            // The pot is found by a path from this step's parent, so Step12 must be a sibling of
            // this step and have a belt/pot child.
            GameObject pot = transform.parent.Find("Step12/belt/pot").gameObject;
			// More than 10 children turns the dial to -160 degrees, 6 to 10 children to -100, and
			// 5 or fewer to -40; for example, 7 children gives -100.
			if (pot.transform.childCount > 10)
			{
	            weightCounter.transform.DORotate(new Vector3(0, 0, -160), changeAngleDuration);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow! You got so many yummy candies.mp3"));
			}
			else if (pot.transform.childCount > 5)
			{
				weightCounter.transform.DORotate(new Vector3(0, 0, -100), changeAngleDuration);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Perfect.mp3"));
			}
			else
			{
				weightCounter.transform.DORotate(new Vector3(0, 0, -40), changeAngleDuration);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow! You got so many yummy candies.mp3"));
			}
			// The next button waits for the 0.5 s dial turn plus another 0.5 s.
			ScheduleManager.Schedule(() => {
				ShowNextButton();
			}, changeAngleDuration + 0.5f, false);
		}

        protected override void OnNextButtonClick()
        {
            GoStep(14);
        }
    }
}

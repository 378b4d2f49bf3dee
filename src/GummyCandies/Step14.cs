/*
 * Runs the final eating step. A copy of the Step12 pot, with its candies, is placed inside the box
 * with the pot's own sprites hidden, and tapping or releasing on the box tears it open. Two
 * seconds after the tear, the copied candies lose their physics and become tappable, and each tap
 * hides one candy and counts it. When the count reaches its target, the eat-again prompt and the
 * next button appear; eating again brings the candies back and resets the count.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;
using System;

namespace GummyCandies
{
    public class Step14 : StepBaseGummyCandies
    {
        public GameObject box;
        public GameObject boxLeft;
        public GameObject boxRight;
        public GameObject line;
        /// <summary>
        /// Copy of the Step12 pot parented to the box; its children are the candies the player
        /// eats.
        /// </summary>
        GameObject boxBack;
        /// <summary>
        /// Number of candies eaten since the last reset, compared against boxBack's child count.
        /// </summary>
        int eatNumber;
        public RectTransform eatAgain;
        public RectTransform tapEat;

        protected override void Start()
        {
            base.Start();

			Init();
            EnableTouchAndCollider(box.transform.Find("Collider").gameObject);
			FingerScript.doMoveFinger(finger.transform, line.transform.position + new Vector3(0, 2f), line.transform.position + new Vector3(0, -2f), 1.4f);
		    // The copy keeps its children, so the candies placed under the pot in Step12 come
		    // along. Hiding the pot and pot_up sprites leaves only those children visible.
		    boxBack = GameObject.Instantiate(transform.parent.Find("Step12/belt/pot").gameObject);
            boxBack.transform.parent = box.transform;
            boxBack.transform.position = box.transform.position;
			boxBack.GetComponent<SpriteRenderer>().enabled = false;
			boxBack.transform.Find("pot_up").GetComponent<SpriteRenderer>().enabled = false;
		}

        void Update()
        {
        }

        void BoxAction()
        {
            // Turning off the box collider first stops later clicks on the box from running this
            // again.
            DisableTouchAndCollider(box.transform.Find("Collider").gameObject);
			FingerScript.HideFinger(finger);
            line.SetActive(false);
            box.GetComponent<SpriteRenderer>().enabled = false;
            boxLeft.GetComponent<SpriteRenderer>().enabled = true;
            boxRight.GetComponent<SpriteRenderer>().enabled = true;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Paper tear.mp3"));
			ExitScene(boxLeft, Direction.Left);
			ExitScene(boxRight, Direction.Right);
			boxBack.GetComponent<EdgeCollider2D>().enabled = false;
            // The candies become interactive only after 2 s, once the tear and exit animations
            // have run.
            ScheduleManager.Schedule(() => {
                ShowTapEat();

				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Voila cant wait to try.mp3"));

				SpriteTouch[] sts = boxBack.GetComponentsInChildren<SpriteTouch>();
				for(int i = 0; i < sts.Length; i++)
				{
                    sts[i].enabled = true;
				}
				BoxCollider2D[] bcs = boxBack.GetComponentsInChildren<BoxCollider2D>();
				for (int i = 0; i < bcs.Length; i++)
				{
					bcs[i].enabled = false;
				}
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Fall down.mp3"));
				// Destroying each Rigidbody2D stops physics from moving the candies once they can
				// be tapped, and each CircleCollider2D is then given a radius of 0.5 as its touch
				// area.
				Rigidbody2D[] rb2ds = boxBack.GetComponentsInChildren<Rigidbody2D>();
				for (int i = 0; i < rb2ds.Length; i++)
				{
                    Destroy(rb2ds[i]);
				}
				CircleCollider2D[] cc2ds = boxBack.GetComponentsInChildren<CircleCollider2D>();
				for (int i = 0; i < cc2ds.Length; i++)
				{
					cc2ds[i].radius = 0.5f;
				}
            }, 2, false);
        }


        public void OnClickSingle(GameObject go)
        {
            if(go.name == "Box")
            {
                BoxAction();
            }
            else if(go.name.Contains("content") || go.name.Contains("candies"))
            {
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Monster eat.mp3"));
				go.SetActive(false);
                PlayEatParticles(transform);


                eatNumber++;
                // Hidden candies still count in childCount, so the target is the child count minus
                // two; with 12 children, the prompt and the next button appear at the 10th bite.
                if (eatNumber >= boxBack.transform.childCount - 2)
                {
                    ShowEatAgain();
                    ShowNextButton();
                }
            }
        }

        /// <summary>
        /// Releasing on the box tears it too, just as a single click does.
        /// </summary>
        public void OnUp(GameObject go)
        {
            if (go.name == "Box")
            {
                BoxAction();
            }
        }

        protected override void OnNextButtonClick()
        {
            GoMap();
        }

        public void OnClickEatAgain()
        {
            HideEatAgain();
            ResetTapEat();
            ShowNextButton();
        }

        public void ShowTapEat()
        {
            // The prompt grows from zero after a 0.5 s delay with an overshoot, stays for 1 s,
            // shrinks back and is then hidden.
            tapEat.localScale = Vector3.zero;
			tapEat.gameObject.SetActive(true);
			tapEat.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				tapEat.DOScale(Vector3.zero, 0.5f).SetDelay(1f).SetEase(Ease.InBack).OnComplete(() =>
				{
					tapEat.gameObject.SetActive(false);
					
				});
			}).SetDelay(0.5f);
            
        }

        public void HideEatAgain()
        {
            eatAgain.gameObject.SetActive(false);
        }

        public void ShowEatAgain()
        {
            eatAgain.localScale = Vector3.zero;
			eatAgain.gameObject.SetActive(true);
            eatAgain.DOScale(Vector3.one, 0.5f).SetDelay(0.2f);
        }

        void ResetTapEat()
        {
            // Resetting the count and reactivating every child whose name contains "content" or
            // "candies" lets the player eat the whole box again.
            eatNumber = 0;
            foreach (Transform child in boxBack.transform)
            {
                if (child.name.Contains("content") || child.name.Contains("candies"))
                {
                    child.gameObject.SetActive(true);

                }
            }
        }
    }
}

/*
 * Runs the gelatine step: the bag slides in and becomes tappable. The first tap marks the bag as
 * opened, changes its image and moves to step 4; a later tap pours it. Pouring tilts the bag and
 * plays the gelatine particles while the gelatine in the pot fades in over two seconds. The bag is
 * then sent off, 50 g of gelatine is recorded, and the next button leads to step 5.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;

namespace GummyCandies
{
    public class Step3 : StepBase
    {
        public GameObject bag;
        public GameObject gelatineInPot;

        /// <summary>
        /// False until the first tap; it decides whether a tap opens the bag or pours it.
        /// </summary>
        bool bagOpened;
        /// <summary>
        /// Starting position of the bag; its y is reused when the bag slides in and when it returns
        /// after a drag.
        /// </summary>
        Vector3 bagOriPos;

		protected override void Start()
        {
            base.Start();
            AddDragActions(bag);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Then, add 50 gram gelatine.mp3"));
			bagOriPos = bag.transform.position;
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), enterTime).OnComplete(() =>
            {
                EnableTouchAndCollider(bag);
            });
        }

        void Update()
        {
        }

		public void OnSpriteClick(GameObject go)
		{
            if(bagOpened)
            {
                DisableTouchAndCollider(go);
                // The later rotation targets the same 45 degrees, so it only adds a 0.5 s wait
                // before the sound and the exit.
                bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(() => {
					bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Play();
					gelatineInPot.GetComponent<SpriteRenderer>().DOFade(1, 2).OnComplete(() =>
	                {
	                    bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Stop();
	                    bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(() => {
							AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pour cereal.mp3"));
							AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"));

							ExitScene(bag, Direction.Right);
							SetMenuItem(MenuUI.Ingredient.gelatine50g);
		                    ShowNextButton();

	                    });
	
	                });
				});
            }
            else
            {
				bagOpened = true;
	            bag.transform.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/3/gelatine1.png";
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Window pop up.mp3"));
				GoStep(4);
            }

		}


		protected override void OnEndDragAction(SpriteDrag drag)
		{
            // After any drag, the bag slides back to x = 1.5 and switches from drag handling to
            // tap handling.
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), 1).OnComplete(() => {
                DisableDragAndCollider(bag);
                EnableTouchAndCollider(bag);
			});
		}

        protected override void OnNextButtonClick()
        {
            GoStep(5);
        }
    }
}

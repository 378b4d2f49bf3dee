/*
 * Runs the bag-cutting step: a blinking line marks the cut, and a press followed by a release on
 * the bag's collider cuts it. The cut stops the blink, hides the line, swaps the bag image and
 * sends the slice off to the right, and the exit callback then returns to step 3.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;

namespace GummyCandies
{
    public class Step4 : StepBase
    {
        public GameObject bag;
        public GameObject line;
        public GameObject bagSlice;
        bool cutting;

		protected override void Start()
        {
            base.Start();
            Vector3 bagOriPos = bag.transform.position;
			// Fades the line to zero alpha over 1 s and repeats without end until DOKill stops it.
			line.transform.GetComponent<SpriteRenderer>().DOFade(0, 1).SetLoops(-1);
            GameObject collider = bag.transform.Find("collider").gameObject;
            collider.GetComponent<SpriteTouch>().enabled = true;
            collider.GetComponent<PolygonCollider2D>().enabled = true;
		}

        void Update()
        {
        }


        public void OnSpriteClickDown(GameObject go)
        {
            cutting = true;
        }

        public void OnSpriteClickUp(GameObject go)
        {
            // The cut needs a press first, so a release without a matching press does nothing.
            if(cutting)
            {
                cutting = false;
                DisableTouchAndCollider(bag.transform.Find("collider").gameObject);
                ExitScene(bagSlice, Direction.Right);
                bag.transform.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/3/gelatine1.png";
                line.transform.GetComponent<SpriteRenderer>().DOKill(false);
                line.SetActive(false);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Paper tear.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow you are very talented.mp3"));

			}
        }

		protected override void OnExitScene(GameObject go)
		{
            // The slice is the only object this class sends off the scene, so its exit leads back
            // to step 3.
            GoStep(3);

		}
    }
}

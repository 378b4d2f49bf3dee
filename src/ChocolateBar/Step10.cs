/*
 * Slides the membrane in over enterTime, then makes the paper draggable and shows a finger hint.
 * Dropping the paper moves it above the plate, swaps it for the in-plate version, slides the
 * membrane away and shows the next button, which leads to step 11.
 */
using UnityEngine;
using DG.Tweening;
namespace ChocolateBar
{
	public class Step10 : StepBaseChocolateBar 
	{
		public GameObject plate;
		public GameObject membrane;
		public GameObject papperInPlate;
		public GameObject papper;

		void Start()
		{
			base.Start();
			// The lock lasts enterTime, the same length as the membrane's entry tween.
			UIManager.instance.LockScreen(enterTime);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open box.mp3"));
			membrane.transform.DOMoveX(0,enterTime).OnComplete(() =>
				{
					// Dragging is enabled only after the membrane arrives, so the drop handler
					// cannot run during the entry.
					EnableDragAndCollider(papper);
					FingerScript.doMoveFinger(finger.transform,papper.transform.position + new Vector3(-1,0,0), papper.transform.position + new Vector3(-3,0,0),1.4f);
				});

			papper.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEndAction;
			_nextButtonClick += OnNextButtonClick;
			
		}

		void Update () {
			
		}

		private void OnDragEndAction(SpriteDrag spriteDrag)
		{
			FingerScript.HideFinger(finger);
			Debug.Log("OnDragEndAction: "+spriteDrag.gameObject.name);
			// Only an object named "Papper" is acted on. Its drag is then disabled so a second
			// drop cannot repeat the animation.
			switch(spriteDrag.gameObject.name)
			{
				case "Papper":
					papperAction();
					spriteDrag.enabled = false;
					break;
				default:
					break;
			}
		}

		private void papperAction()
		{
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Plastic bag.mp3"));	
			// The target is one unit above papperInPlate; papperInPlate becomes visible only when
			// the move completes.
			papper.transform.DOMove(papperInPlate.transform.position + new Vector3(0,1,0),1f).OnComplete(() =>
			{
				papperInPlate.SetActive(true);
				papper.SetActive(false);
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Paper tear.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Sweet.mp3"));
				membrane.transform.DOMoveX(10,1f);
				ShowNextButton();
			});
		}

		protected override void OnNextButtonClick()
		{
			GoStep(11);
		}

	}
}

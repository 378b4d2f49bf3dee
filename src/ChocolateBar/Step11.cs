/*
 * Slides a bag in to x = 1.5 and makes it tappable. A tap tilts the bag, plays particles and
 * cross-fades the peanuts from the plate to the pot. It then sends the bag off to the right and
 * shows the next button, which leads to step 19. Ending a drag returns the bag to x = 1.5 and
 * switches it from drag back to tap.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace ChocolateBar
{
	public class Step11 : StepBaseChocolateBar 
	{
		public GameObject bag;
		public GameObject peanutInPot;
		public GameObject peanutInPlate;
		private bool bagOpened;
		private Vector3 bagOriPos;
		// Use this for initialization
		protected override void Start () {
			base.Start();
			Init();
			AddDragActions(bag);
			// This is recorded before the entry tween, so both the entry move and the drag-return
			// move keep the bag's starting y.
			bagOriPos = bag.transform.position;
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
			bag.transform.DOMove(new Vector3(1.5f,bagOriPos.y,0),enterTime).OnComplete(()=>
			{
				EnableTouchAndCollider(bag);
			});
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		public void OnSpriteClick(GameObject go)
		{
			// Touch is disabled first, so further taps cannot restart the pour while it runs.
			DisableTouchAndCollider(bag);
			Vector3 oriPos = bag.transform.position;
			bag.transform.DORotate(new Vector3(0,0,45),0.5f).OnComplete(()=>
			{
				// The spill sound is started as looping music, so it has to be stopped by path
				// once the pour ends.
				AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Spill corn kernal.mp3"),1,true);
				bag.transform.DOMove(new Vector3(2f,oriPos.y,0),2f);

				bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Play();

				peanutInPlate.GetComponent<SpriteRenderer>().DOFade(0,2f);
				// Both fades last 2 s, matching the bag's 2 s move; this fade's completion drives
				// the rest of the sequence.
				peanutInPot.GetComponent<SpriteRenderer>().DOFade(1,2f).OnComplete(()=>
				{
					bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Stop();
					bag.transform.DORotate(new Vector3(0,0,45),0.5f).OnComplete(()=>
					{
						AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Spill corn kernal.mp3"));
						AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Fabulous.mp3"));
						ExitScene(bag,Direction.Right);
						ShowNextButton();
					});
				});
			});
		}

		/// <summary>
		/// Tweens the bag back over 1 s. Only when it arrives is drag turned off and touch turned
		/// on, so the next interaction is a tap.
		/// </summary>
		protected override void OnEndDragAction(SpriteDrag drag)
		{
			bag.transform.DOMove(new Vector3(1.5f,bagOriPos.y,0),1f).OnComplete(()=>
			{
				DisableDragAndCollider(bag);
				EnableTouchAndCollider(bag);
			});
		}

		protected override void OnNextButtonClick()
		{
			GoStep(19);
		}

	}
}

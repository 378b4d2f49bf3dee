/*
 * Runs the candy sugar-coating step. Candies are shown one at a time at the centre, and dragging
 * one accumulates time until five seconds of dragging have passed. Its image then switches to the
 * coated version, it flies to its matching slot in candiesPos, and the next candy is shown. After
 * the last one, the sugar menu item is set and the next button leads to step 12.
 */
using UnityEngine;
using DG.Tweening;

namespace GummyCandies
{
	public class Step11 : StepBaseGummyCandies
	{
		public GameObject[] candies;
		public Transform[] candiesPos;
		/// <summary>
		/// Index of the candy currently being coated; candiesPos needs at least as many entries as
		/// candies.
		/// </summary>
		private int candiesIndex = 0;
		/// <summary>
		/// Drag time for the current candy. ShowCandies resets it, but ending a drag does not, so
		/// several short drags add up.
		/// </summary>
		private float time = 0f;
		private const float maxTime = 5f;

		// Use this for initialization
		override protected void Start()
		{
			base.Start();

			Init ();

			for (int i = 0; i < candies.Length; i++) {
				AddDragActions (candies [i]);
				candies [i].GetComponent<DynamicAsset> ().url = 
					"3gummy_candies_cut/10/candies" + gameInstance.moldName + "_" + gameInstance.jello + ".png";
			}

			ShowCandies (candiesIndex);

			ScheduleManager.Schedule (() => {
				FingerScript.doJumpFinger (finger.transform, candies [candiesIndex].transform.position, 
					candies [candiesIndex].transform.position + new Vector3 (1,1,0), 1.4f);
			},enterTime);

		}

		#region impl abstract interface

		override protected void Comeout ()
		{
		}

		#endregion

		void Update ()
		{

		}


		/// <summary>
		/// Returns false once index passes the last candy, which the caller takes as the end of the
		/// step.
		/// </summary>
		private bool ShowCandies(int index) {
			if (index >= candies.Length) {
				return false;
			}

			time = 0;

			candies [index].transform.DOMove (new Vector3 (0, 0, 0), enterTime);
			EnableDragAndCollider (candies [index]);

			return true;
		}

		protected override void OnPrevBeginDragAction (SpriteDrag drag)
		{

		}

		protected override void OnBeginDragAction (SpriteDrag drag)
		{
			PlayTouchSugarParticles (drag.gameObject.transform, Vector3.zero);

			FingerScript.HideFinger (finger);
			AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Rubbing.mp3"),1f,true);
		}

		protected override void OnDragAction (SpriteDrag drag)
		{
			time += Time.deltaTime;
			if (time >= maxTime) {

				AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rubbing.mp3"));
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"));

				DisableDragAndCollider (drag.gameObject);

				StopTouchSugarParticles (drag.gameObject.transform);
				drag.gameObject.transform.localScale = Vector3.one;
				candies [candiesIndex].GetComponent<DynamicAsset> ().url = 
					"3gummy_candies_cut/10/gummy_candies" + gameInstance.moldName + "_" + gameInstance.jello + ".png";
				drag.gameObject.transform.DOMove (candiesPos [candiesIndex].position, 0.5f).OnComplete (() => {


					// The index is advanced before ShowCandies reads it. With 3 candies, the third
					// completion passes 3 and gets false.
					if (!ShowCandies (candiesIndex += 1)) {
						SetMenuItem(MenuUI.Ingredient.sugar200g);
						ShowNextButton ();
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
					}


				});
			}
		}

		protected override void OnEndDragAction (SpriteDrag drag)
		{
			StopTouchSugarParticles (drag.gameObject.transform);

			AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Rubbing.mp3"));
		}

        protected override void OnNextButtonClick()
        {
			GoStep(12);
        }

	}
    
}

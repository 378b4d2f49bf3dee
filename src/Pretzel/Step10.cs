/*
 * Runs the egg-wash step. Start sets the background and slides the brush in, and OnStartEgg starts
 * the pouring loop and the object's Animation. OnEggEnd stops the sound, sends the brush off to
 * the right and shows the next button.
 */
using UnityEngine;
using DG.Tweening;

namespace Pretzel
{
    public class Step10 : StepBase 
	{
		public DynamicAsset bg;

		public SpriteRenderer sprOil;

		public Transform brush;

		public Transform brushInPos;

		Animation _anim;

		// Use this for initialization
		void Start ()
		{
			_anim = gameObject.GetComponent<Animation> ();
			bg.url = "bg_cut/bg3.png";

			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Tools slide in and out.mp3"));
			brush.DOMove (brushInPos.position, 0.5f);
		}

		protected override void OnNextButtonClick () 
		{
			// Switches the background back to bg2, replacing the bg3 set in Start, before moving
			// to step 11.
			bg.url = "bg_cut/bg2.png";
			GoStep (11);
		}

		public void OnStartEgg ()
		{
			AudioManager.Instance.PlayMusic (AudioPathManager.Instance.GetSoundPath ("Pouring sauce.mp3"));
			_anim.Play ();
		}

		public void OnEggEnd ()
		{
			AudioManager.Instance.StopMusicByPath (AudioPathManager.Instance.GetSoundPath ("Pouring sauce.mp3"));
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Kids Laughing 3.mp3"));
			ExitScene (brush.gameObject, Direction.Right);
			ShowNextButton ();
		}

		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}

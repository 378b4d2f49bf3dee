/*
 * Drives the sugar-spreading step. The scoop slides in and becomes draggable; dropping it tips it
 * and moves it away while sugar appears in the pan and the pan becomes tappable. Tapping the pan
 * starts a looping shake sound, sugar particles and the pan's ellipse motion for five seconds,
 * while the pan's sugar fades down and the bowl's fades in. After that, everything is stopped, the
 * pan's sugar is hidden and the next button leads to step 11.
 */
using UnityEngine;
using DG.Tweening;

namespace GummyCandies
{
	public class Step10 : StepBaseGummyCandies
	{
		public GameObject griddle;
		public GameObject scoop;
		public GameObject bowl;
		public GameObject flourInBowl;
		public GameObject flourInGriddle;

		// Use this for initialization
		override protected void Start()
		{
			base.Start();
            
			AddDragActions (scoop);
            
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Let's spread 200 gram sugar to the baking pan.mp3"));

			// The pan stays untappable until the scoop has been dropped and flourInScoopAction
			// re-enables it.
			griddle.GetComponent<SpriteTouch>().enabled = false;
			
			Vector3 scoopPos = scoop.transform.position;
			scoop.transform.DOMove (new Vector3 (2,scoopPos.y,0), enterTime).OnComplete(() => {
				EnableDragAndCollider (scoop);
				
				
				// The hint finger jumps from the scoop's world origin to the pan.
				FingerScript.doJumpFinger (finger.transform, scoop.transform.TransformPoint(new Vector3(0,0,0)), griddle.transform.position, 1.4f);
				
			});

       }
	
		void Update ()
		{

        }


		public void OnClickSingle (GameObject go)
		{
			switch (go.name) {
			case "Griddle":
				griddleAction ();
				// Touch is turned off as soon as the shake starts and is not turned back on
				// anywhere in this class.
				DisableTouchAndCollider (griddle);
				FingerScript.HideFinger (finger);
				break;
			default:
				break;
			}
		}
		#region 自动动画

		protected override void OnEndDragAction (SpriteDrag drag)
		{
			Debug.Log ("OnDragEndAction: " + drag.gameObject.name);

			// Drag objects are told apart by GameObject name, so an object named anything other
			// than Scoop leaves the drop unhandled.
			switch (drag.gameObject.name) {
			case "Scoop"://铲子入碗
				scoopAction ();
				DisableDragAndCollider (drag.gameObject);
				FingerScript.HideFinger (finger);
				break;
			default:
				break;
			}
		}

		private void scoopAction ()
		{
			Sequence seq = DOTween.Sequence();


			// The 45 degree tip takes one second, and the callback appended after it runs only
			// once the rotation finishes.
			seq.Append(scoop.transform.DORotate(new Vector3(0f, 0f, 45f), 1f));
			seq.AppendCallback(() =>
			                   	{
									flourInScoopAction(scoop);
								});
		}

		private void flourInScoopAction (GameObject pScoop)
		{
			Debug.Log ("flourInScoopAction");
			scoop.transform.DOBlendableMoveBy (new Vector3 (8, 0, 0), 1f);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Spoon.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good.mp3"));
			
			flourInGriddle.SetActive (true);

			EnableTouchAndCollider (griddle);
			FingerScript.doUpdownFinger (finger.transform, griddle.transform.TransformPoint (new Vector3 (0, 0, 0)));

		}

    
		private void GriddleActionEnd ()
		{
            ((EllipseLinearAction)griddle.GetComponent ("EllipseLinearAction")).enabled = false;
            griddle.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop ();
            griddle.transform.Find ("GriddleSugar").gameObject.SetActive (false);
            
            // Sets the pan's sugar fully transparent, overriding whatever alpha the 0.3 fade
            // reached.
            flourInGriddle.GetComponent<SpriteRenderer>().color = new Color( 1,1,1,0 );
            ShowNextButton ();

			AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Shake.mp3"));

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow! You are so talented.mp3"));
		}

		private void griddleAction ()
		{
			AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Shake.mp3"),1f,true);

            griddle.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Play ();
			((EllipseLinearAction)griddle.GetComponent ("EllipseLinearAction")).enabled = true;
			
			//粉闪烁消失
			flourInGriddle.GetComponent<SpriteRenderer>().DOFade(0.3f, 5f);

            //碗中粉
            flourInBowl.SetActive (true);
            flourInBowl.GetComponent<SpriteRenderer> ().color = new Color (1, 1, 1, 0);
            flourInBowl.GetComponent<SpriteRenderer>().DOFade(1f, 5f);
            
            // Invoke looks the method up by its string name, so renaming GriddleActionEnd stops
            // the step from finishing. The 5 second delay matches the length of both fades.
            Invoke("GriddleActionEnd" , 5f);
		}
		#endregion


        protected override void OnNextButtonClick ()
        {
			GoStep(11);
        }

	}
    
}

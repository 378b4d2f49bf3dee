/*
 * Runs the gummy candies ingredient intro. Ingredients slide in one at a time, and each starts
 * circling once it arrives. When all four have arrived, they are all told to stop at their stop
 * angle, and a stop shows the play button. Its handler shrinks every ingredient toward the menu
 * button, hides the cake and moves to step 2 once.
 */
using UnityEngine;
using DG.Tweening;

namespace GummyCandies
{
	public class Step1 : StepBase
	{
		public GameObject cake;
		public GameObject[] ingredients;
		/// <summary>
		/// Horizontal world position each ingredient slides to before its circular motion is
		/// enabled.
		/// </summary>
		private const float circleActionR = 2.5f;
        public GameObject playBtn;
		// Use this for initialization
		override protected void Start ()
		{	
			base.Start ();

			EnterIngredients (ingredients [0]);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("These are all the ingredients we need.mp3"),1f,0f);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Dont leave out any of them.mp3"),1f,2.6f);

		}
		
		void EnterIngredients (GameObject ingredient)
		{
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
			ingredient.transform.DOMove (new Vector3 (circleActionR, 0, 0), enterTime).OnComplete (() => {
				OnIngredientsEnter (ingredient);
			});
		}

		void OnIngredientsEnter (GameObject ingredient)
		{
			ingredient.GetComponent<CircleAngularAction> ().enabled = true;

			// The object's name must parse as an integer or int.Parse throws. The id picks the
			// next ingredient: ids 0 to 2 chain through ingredients[1] to [3], and id 3 ends the
			// chain.
			int id = int.Parse (ingredient.name);
			switch (id) {
				case 0:
					EnterIngredients (ingredients [1]);
					break;
				case 1:
					EnterIngredients (ingredients [2]);
					break;
				case 2:
					EnterIngredients (ingredients [3]);
					break;
				case 3:
					ScheduleManager.Schedule (() => {
						//4个都转到完毕，改变StopAngle
						for (int i = 0; i < ingredients.Length; i++) {
							ingredients [i].GetComponent<CircleAngularAction> ().useStopAngle = true;
							ingredients [i].GetComponent<CircleAngularAction> ().OnStop = OnIngredientsStop;
						}
					}, 1);
					break;
				default:
					break;
			}
		}

		void Update ()
		{

		}

		void OnIngredientsStop (GameObject ingredient)
		{
			//点击下一步
			playBtn.SetActive(true);

		}

		public void OnPlayBtn ()
		{
			IngredientsExit ();
			playBtn.SetActive (false);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
		}

		void IngredientsExit ()
		{
			GameObject menuBtn = GameObject.Find ("Canvas/MenuBtn");//按键
			float width = menuBtn.GetComponent<RectTransform> ().rect.width;
			float height = menuBtn.GetComponent<RectTransform> ().rect.height;
			// Aims at the button's lower-right corner by adding half its rect width divided by 100
			// to x and subtracting half its height divided by 100 from y. For example, a 200 by 80
			// rect shifts the target by +1 and -0.4.
			Vector3 exitTarget = new Vector3 (menuBtn.transform.position.x + width / 100 / 2, menuBtn.transform.position.y - height / 100 / 2, 0);

			// Shared by every exit tween's callback, so only the first tween to finish calls
			// GoStep(2).
			bool nextStep = false;
			for (int i = 0; i < ingredients.Length; i++) {
				ingredients [i].transform.DOScale (0, 1);
				ingredients [i].transform.DOMove (exitTarget, 1).OnComplete (() => {

					if (nextStep == false) {
						nextStep = true;
						GoStep (2);
					}
				});
			}
			cake.SetActive (false);
		}

	}

}

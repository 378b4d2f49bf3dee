/*
 * Slides four ingredients in one at a time, each move's completion starting the next, then turns
 * on circular motion for each ingredient. After the last one, a scheduled callback gives every
 * ingredient a stop angle and a stop handler, and that handler shows the play button. Pressing the
 * button shrinks all ingredients toward the menu button and moves to step 3 once.
 */
using UnityEngine;
using DG.Tweening;
namespace ChocolateBar
{
	public class Step1 : StepBaseChocolateBar 
	{
		public GameObject cake;
		public GameObject[] ingredients;
		private const float circleActionR = 2.5f; 
		public GameObject playBtn;

		protected override void Start()
		{
			base.Start();
			EnterIngredients(ingredients[0]);

			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("These are all the ingredients we need.mp3"));
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Dont leave out any of them.mp3") , 1f, 2.6f);
		}

		private void EnterIngredients(GameObject ingredient)
		{
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
			// Each ingredient moves to (circleActionR, 0, 0), which is (2.5, 0, 0). The completion
			// callback is what continues the chain.
			ingredient.transform.DOMove(new Vector3(circleActionR,0,0),enterTime).OnComplete(() =>
			{
				OnIngredientsEnter(ingredient);
			});
		}

		private void OnIngredientsEnter(GameObject ingredient)
		{
			//open circleAngularAction
			ingredient.GetComponent<CircleAngularAction>().enabled = true;
			// Each object's name must parse as an integer. Names "0" to "3" must match their array
			// order, or the chain skips or stops; a non-numeric name throws a FormatException.
			switch(int.Parse(ingredient.name))
			{
				case 0:
					EnterIngredients(ingredients[1]);
					break;
				case 1:
					EnterIngredients(ingredients[2]);
					break;
				case 2:
					EnterIngredients(ingredients[3]);
					break;
				case 3:
					// Reached only after the ingredient named "3", so the stop behaviour is set on
					// every ingredient at once.
					ScheduleManager.Schedule(()=>
					{
						for(int i = 0;i < ingredients.Length;i++)
						{
							ingredients[i].GetComponent<CircleAngularAction>().useStopAngle = true;
							ingredients[i].GetComponent<CircleAngularAction>().OnStop = OnIngredientsStop;
						}
					},1f,false,1.0f);
					break;
				default:
					break;
			}
		}

		void Update()
		{

		}

		/// <summary>
		/// This handler is shared by every ingredient, so the first one to stop shows the button
		/// and later stops only set it active again.
		/// </summary>
		private void OnIngredientsStop(GameObject ingredient)
		{
			//show playBtn
			playBtn.SetActive(true);
		}	

		public void OnPlayBtn()
		{
			IngredientsExit();
			playBtn.SetActive(false);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
		}

		private void IngredientsExit()
		{
			GameObject menuBtn = GameObject.Find("Canvas/MenuBtn");
			float width = menuBtn.GetComponent<RectTransform>().rect.width;
			float height = menuBtn.GetComponent<RectTransform>().rect.height;
			// The button's rect size is divided by 100 and halved to offset from its position. For
			// example, a 200×100 rect gives +1 in x and −0.5 in y.
			Vector3 targetPos = new Vector3(menuBtn.transform.position.x + width / 100 / 2 ,menuBtn.transform.position.y  - height / 100/ 2,0);
			// All completion closures share this one local, so GoStep(3) runs once even though
			// every ingredient's tween completes.
			bool nextStep = false;
			for(int i = 0;i < ingredients.Length;i++)
			{
				ingredients[i].transform.DOScale(0,1f);
				ingredients[i].transform.DOMove(targetPos,1f).OnComplete(()=>
				{
					if(!nextStep)
					{
						nextStep = true;
						GoStep(3);
					}
				});
			}
			// The cake is hidden at once, not after the one-second exit tweens.
			cake.SetActive(false);
		}
	}
}

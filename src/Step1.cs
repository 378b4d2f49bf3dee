/*
 * Opens the intro step. Ingredients slide in one at a time to x = circleActionR, and each starts
 * circling when it arrives. When the last one arrives, every ingredient is told to stop at its own
 * evenly spaced angle. An ingredient stopping shows the play button, and pressing it shrinks them
 * toward the menu button and moves to playStep.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Step1 : StepBase
{
    public GameObject cake;
    public GameObject[] _ingredients;

    const float circleActionR = 2.5f;
    float _circleTime;

    public GameObject playBtn;



    public int roundTime = 2;
    public int playStep = 2;
    protected override void Start()
	{
        base.Start();
        AudioManager.Instance.PlaySoundEffect(
                   AudioPathManager.Instance.GetVoiceOverPath("These are all the ingredients we need.mp3"),
                   volume: 1f, delay: 0f
               );
        AudioManager.Instance.PlaySoundEffect(
                    AudioPathManager.Instance.GetVoiceOverPath("Dont leave out any of them.mp3"),
                    volume: 1f, delay: 2.6f
                );
		if (_ingredients.Length > 0 && _ingredients[0] != null)
		{
			CircleAngularAction firstCAction = _ingredients[0].GetComponent<CircleAngularAction>();
			// For example, speedRate 0.25 gives _circleTime 4. With four ingredients, enterTime is
			// 1, so each new ingredient arrives after the previous one has run a quarter of that
			// time.
			_circleTime = 1 / firstCAction.speedRate;
			enterTime = _circleTime / _ingredients.Length;
		}
		EnterIngredients(_ingredients[0]);
		for (int i = 0; i < _ingredients.Length; i++)
		{
			CircleAngularAction cAction = _ingredients[i].GetComponent<CircleAngularAction>();
			// The stop angles are spaced 2π/n apart. With n = 4: i = 0 gets 2π, i = 1 gets 3π/2, i
			// = 2 gets π, and i = 3 gets π/2.
			cAction.stopAngle = 2 * Mathf.PI / _ingredients.Length * (_ingredients.Length - i);
		}
	}

	void EnterIngredients(GameObject ingredient)
	{
         AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));

        ingredient.transform.DOMove(new Vector3(circleActionR, 0, 0), enterTime).OnComplete(()=>{
			OnIngredientsEnter(ingredient);
		});
		
	}

    void OnIngredientsEnter(GameObject ingredient){
        ingredient.GetComponent<CircleAngularAction>().enabled = true;

		// The name is the array index, so ingredients must be named "0" to "n-1" in array order.
		// Each arrival triggers the entry of the next one.
		int index = int.Parse(ingredient.name);
		if(index >= _ingredients.Length - 1){
			// Runs once the last ingredient has arrived, enabling the stop angles and the stop
			// callback on all of them.
			ScheduleManager.Schedule(()=>{
				for(int i = 0; i < _ingredients.Length; i ++){
					_ingredients[i].GetComponent<CircleAngularAction>().useStopAngle = true;
					_ingredients[i].GetComponent<CircleAngularAction>().OnStop = OnIngredientsStop;
				}
				
			}, 0f);
		}else{
			EnterIngredients(_ingredients[index+1]);
		}
    }

	// Update is called once per frame
	void Update()
	{
	}

    void OnIngredientsStop(GameObject ingredient){
        playBtn.SetActive(true);
    }

	public void OnPlayBtn(){
        IngredientsExit();
        playBtn.SetActive(false);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
    }

	void IngredientsExit()
	{
        GameObject menu = GameObject.Find("Canvas/MenuBtn");
        float menuWidth = menu.GetComponent<RectTransform>().rect.width;
        float menuHeight = menu.GetComponent<RectTransform>().rect.height;

        // Offsets half the menu button's rect width right and half its height down, each divided
        // by 100. A 200×100 rect gives +1 and -0.5.
        Vector3 menuTarget = new Vector3(menu.transform.position.x + menuWidth / 100 / 2, menu.transform.position.y - menuHeight / 100 / 2, 0);

        for (int i = 0; i < _ingredients.Length; i++)
        {
            
            _ingredients[i].transform.DOScale(0, 1);
            _ingredients[i].transform.DOMove(menuTarget, 1);

			// GoStep runs on the last loop pass, right after the tweens start, so it does not wait
			// for the 1 s shrink.
			if( i == _ingredients.Length - 1)
			{
				GoStep(playStep);
			}
        }
		cake.SetActive(false);
    }
}

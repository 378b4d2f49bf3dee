/*
 * Runs the water step. The pipe slides to x = 0 before it can be dragged. Dragging its trigger
 * point into col while the mouse button is held pours the water. The pour loops a bubble sound
 * during a 2 s fade-in of the water sprite, then the pipe leaves and the next button appears.
 */
using UnityEngine;
using DG.Tweening;
namespace Pretzel{
public class Step4 : StepBase {

	public GameObject waterInBottle;
	public TextureSwitch waterDrop;
	public GameObject waterPipe;

	public BoxCollider2D col;

	public Transform waterPipePos;

	bool _isDropping;

	// Use this for initialization
	void Start () {
		// Dragging stays off during the slide-in and is enabled in the tween callback.
		waterPipe.GetComponent<SpriteDrag> ().enabled = false;
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Tools slide in and out.mp3"),1f);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Now, let's add 200 milliliter water.mp3"),1f);

		waterPipe.transform.DOMoveX (0,0.5f, false).OnComplete(()=>{

			EnableDragAndCollider(waterPipe);
		});
	}
	public void OnWaterPipeClick(){

		DisableDragAndCollider (waterPipe);

		waterPipe.transform.DOMove (waterPipePos.position, 0.5f, false).OnComplete(()=>{
			waterDrop.gameObject.SetActive(true);
			waterDrop.Play();
			AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath ("Water bubbles.mp3"),1f,true);
			
			waterInBottle.GetComponent<SpriteRenderer> ().DOColor (new Color (1f, 1f, 1f, 1f), 2f).OnComplete (() => {
						AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Water bubbles.mp3"));
						AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Wow you are very talented.mp3"),1f);
						waterDrop.Stop();
				waterDrop.gameObject.SetActive(false);

					 SetMenuItem (MenuUI.Ingredient.water200ml);

						ExitScene (waterPipe, Direction.Right);
						ShowNextButton ();

					}
		);
			 

			 
		});
	}

	 

	// Update is called once per frame
	void Update () {
	
		if (waterPipe.GetComponent<SpriteDrag> ().isDragging) {

			if (Input.GetMouseButton (0) &&col.OverlapPoint (waterPipe.GetComponent<SpriteDrag> ().triggerPos.position)) { 

				// _isDropping is set once and never cleared, so the pour starts at most once even
				// though the overlap holds for many frames.
				if (!_isDropping) {
					
					_isDropping = true; 
					OnWaterPipeClick ();
				}

			}
		}
	}
	protected override void OnNextButtonClick(){
		
		GoStep (5);
	}

}
}

/*
 * Runs the first ingredient step, in which salt, sugar and yeast containers are dragged onto a
 * drop area and each one that lands plays its own pour. Update watches the three drags every frame
 * and hands a hit to the matching OnFall method. That method tilts the container over the bowl,
 * fades the ingredient in, and unlocks the screen when the fade ends. The shared _step counter
 * records finished ingredients, so the next button appears after the third one, whatever the
 * order.
 */
using UnityEngine;
using DG.Tweening;
namespace Pretzel{
public class Step2 : StepBase {
	public Transform beltUI;
	 
	public UGUIDrag dragForSalt;
	public UGUIDrag dragForSugar;
	public UGUIDrag dragForYeast;

	public Transform dropPos;
	public Transform saltInBowl;
	public Transform sugarInBowl;
	public Transform yeastInBowl;

	public ParticleSystem psForSalt;
	public ParticleSystem psForSugar;
	public ParticleSystem psForYeast;

	public BoxCollider2D col;
	 
	/// <summary>
	/// Number of ingredients poured so far. Each pour's fade callback adds one, and reaching 3
	/// shows the next button.
	/// </summary>
	int _step=0;

	// Use this for initialization
	void Start () {
		 
		UIManager.instance.LockScreen(-1);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Robot.mp3"),1f);

		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Firstly, add 10 gram salt.mp3"),1f);
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("20 gram sugar and 10 gram yeast into the bowl.mp3"),1f,2);
		// Slides the belt left by exactly one screen width over 4 seconds, e.g. from x = 5 to x =
		// -5 on a screen 10 units wide. Input locked above is released only in this callback.
		beltUI.DOMoveX (beltUI.position.x - Native2dScreenUtil.GetScreenWidth(), 4f,false).OnComplete(()=>{
			UIManager.instance.UnlockScreen();

		});
	}
	/// <summary>
	/// Salt pour: moves the shaker onto dropPos and copies its rotation, 0.5 s each. It then starts
	/// the particles and a 1 s fade-in of the salt in the bowl.
	/// </summary>
	void OnFallSalt(){
		
		Sequence seq = DOTween.Sequence ();

		seq.Append (dragForSalt.transform.DOMove (dropPos.position, 0.5f, false));
		seq.Append (dragForSalt.transform.DORotateQuaternion (dropPos.rotation, 0.5f).OnComplete ((() => {
			 
			psForSalt.Play ();
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Salt shaker.mp3"),1f);
			// Fading to opaque white reveals the bowl sprite. This callback is where the
			// ingredient counts as done, so the cleanup, unlock and counter update belong inside
			// it.
			saltInBowl.gameObject.GetComponent<SpriteRenderer> ().DOColor (new Color (1, 1, 1, 1), 1f).OnComplete (() => {

			 
					ExitScene(dragForSalt.gameObject, Direction.Right);
					psForSalt.gameObject.SetActive(false);
					UIManager.instance.UnlockScreen();
					
				SetMenuItem (MenuUI.Ingredient.salt10g);

				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Good job.mp3"),1f);
					_step++;
					if (_step >= 3) {

						ShowNextButton ();
					}
					}
					);

				})));
		// These five 0.2 s vertical moves run after the rotation, so the shaking overlaps the 1 s
		// fade. Their target Y values are read here, when the sequence is built.
		seq.Append (dragForSalt.transform.DOMoveY (dragForSalt.transform.position.y - 0.1f, 0.2f, false));
		seq.Append (dragForSalt.transform.DOMoveY (dragForSalt.transform.position.y + 0.2f, 0.2f, false));
		seq.Append (dragForSalt.transform.DOMoveY (dragForSalt.transform.position.y - 0.3f, 0.2f, false));
		seq.Append (dragForSalt.transform.DOMoveY (dragForSalt.transform.position.y + .4f, 0.2f, false));
		seq.Append (dragForSalt.transform.DOMoveY (dragForSalt.transform.position.y - .2f, 0.2f, false));
	}
	void OnFallSugar(){
		
		Sequence seq = DOTween.Sequence ();

		seq.Append (dragForSugar.transform.DOMove (dropPos.position, 0.5f, false));
		seq.Append (dragForSugar.transform.DORotateQuaternion (dropPos.rotation, 0.5f).OnComplete ((() => {
		 
			psForSugar.Play ();
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Pour cereal.mp3"),1f);
			sugarInBowl.gameObject.GetComponent<SpriteRenderer> ().DOColor (new Color (1, 1, 1, 1), 1f).OnComplete (() => {

				ExitScene(dragForSugar.gameObject, Direction.Right);
				psForSugar.gameObject.SetActive(false);
				SetMenuItem (MenuUI.Ingredient.sugar20g);
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Great.mp3"),1f);
				
					 UIManager.instance.UnlockScreen();
					_step++;
					if (_step >= 3) {

						ShowNextButton ();
					}
					}
					);

				})));
		seq.Append (dragForSugar.transform.DOMoveY (dragForSugar.transform.position.y - 0.1f, 0.2f, false));
		seq.Append (dragForSugar.transform.DOMoveY (dragForSugar.transform.position.y + 0.2f, 0.2f, false));
		seq.Append (dragForSugar.transform.DOMoveY (dragForSugar.transform.position.y - 0.3f, 0.2f, false));
		seq.Append (dragForSugar.transform.DOMoveY (dragForSugar.transform.position.y + .4f, 0.2f, false));
		seq.Append (dragForSugar.transform.DOMoveY (dragForSugar.transform.position.y - .2f, 0.2f, false));

	}
	/// <summary>
	/// Yeast pour. Unlike salt and sugar, it rotates to a fixed 180 degrees around Z rather than to
	/// dropPos's rotation, and it appends no shake.
	/// </summary>
	void OnFallYeast(){
		
		Sequence seq = DOTween.Sequence ();

		seq.Append (dragForYeast.transform.DOMove (dropPos.position, 0.5f, false));
		seq.Append (dragForYeast.transform.DORotate (new Vector3(0,0,180), 0.5f,RotateMode.Fast).OnComplete ((() => {

			psForYeast.Play ();
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Pour cereal.mp3"),1f);
			yeastInBowl.gameObject.GetComponent<SpriteRenderer> ().DOColor (new Color (1, 1, 1, 1), 1f).OnComplete (() => {

				ExitScene(dragForYeast.gameObject, Direction.Right);
				psForYeast.gameObject.SetActive(false);
				UIManager.instance.UnlockScreen();
				SetMenuItem (MenuUI.Ingredient.yeast10g);
				AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Kids Laughing 2.mp3"),1f);
					_step++;
					if (_step >= 3) {

						ShowNextButton ();
					}
					}
					);

				})));

	}
	/// <summary>
	/// Checks each ingredient independently every frame. A drop counts only while that container is
	/// being dragged and its triggerPos lies inside col.
	/// </summary>
	void Update(){
		if (dragForSalt.isDragging && col.OverlapPoint (dragForSalt.triggerPos.position)) {

			// Ends the user's drag before the pour animation takes over the container's transform.
			// The screen lock keeps new input out until the fade callback unlocks it.
			dragForSalt.OnEndDrag (null);
			UIManager.instance.LockScreen(-1);
			OnFallSalt ();
		}
		if (dragForSugar.isDragging && col.OverlapPoint (dragForSugar.triggerPos.position)) {
			 
			dragForSugar.OnEndDrag (null);
			UIManager.instance.LockScreen(-1);
			OnFallSugar ();
		}
		 
		if (dragForYeast.isDragging && col.OverlapPoint (dragForYeast.triggerPos.position)) {

			dragForYeast.OnEndDrag (null);
			UIManager.instance.LockScreen(-1);
			OnFallYeast ();
		}
	}
	protected override void OnNextButtonClick(){
		
 		GoStep (3);
	}

}
}

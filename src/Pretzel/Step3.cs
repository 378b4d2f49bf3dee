/*
 * Runs the flour step: the bowl and flour slide in, the spoon is handed over, and then the griddle
 * is tapped twice to shake flour into the bowl. Each tap moves half of the alpha from the griddle
 * sprite to the bowl sprite.
 */
using UnityEngine;
using DG.Tweening;
namespace Pretzel{
public class Step3 : StepBase {

	public Transform flops;
	public Transform inPos;
	public Transform bowl;
	public Transform bowlPos;
	public Transform griddle;

	public SpriteRenderer flopOnGriddle;
	public SpriteRenderer flopInBowl;

	public FlopSpoon spoon;

	public ParticleSystem ps;

	int _step;
	bool _isDropping;
	Vector3 _srcPos;

	// Use this for initialization
	void Start () {
		base.Start();
		 bowl.DOMove (bowlPos.position, 0.5f,false).OnComplete(()=>{
			
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Tools slide in and out.mp3"),1f);
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Then, sieve 300 gram flour.mp3"),1f);
		flops.DOMove (inPos.position, 0.5f,false).OnComplete(()=>{

			EnableDragAndCollider(spoon.gameObject);

		});
		});
	}
	public void DropFinished(){

		FingerScript.doUpdownFinger (finger.transform, griddle.position);
		EnableTouchAndCollider (griddle.gameObject);

	}
	public void OnClickGriddle(){

		// Taps are ignored while a shake is running, before the spoon is finished, and after the
		// second pour.
		if (_isDropping || !spoon.isFinished || _step >= 2) {
			return;
		}
		FingerScript.HideFinger (finger);
		_isDropping = true;
		_step++;
		griddle.DOKill(false);

		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Pour cereal.mp3"),1f);

		// Alpha is read at tap time. For example, a bowl at 0 and a griddle at 1 reach 1 and 0
		// after two taps.
		flopInBowl.DOColor (new Color (1f, 1f, 1f, flopInBowl.color.a + .5f), 0.8f);
		flopOnGriddle.DOColor (new Color (1f, 1f, 1f, flopOnGriddle.color.a - .5f), 0.8f);
		Sequence seq = DOTween.Sequence ();
		ps.Play ();
		_srcPos = griddle.position;
		// Targets come from the pre-shake position: y-0.1, y+0.2, y-0.2, y+0.1, for 0.8 s in
		// total, matching the fades. The shake ends 0.1 above the start, and the callback puts the
		// griddle back at _srcPos.
		seq.Append (griddle.DOMoveY (griddle.position.y - .1f, 0.2f, false));
		seq.Append (griddle.DOMoveY (griddle.position.y + .2f, 0.2f, false));
		seq.Append (griddle.DOMoveY (griddle.position.y - .2f, 0.2f, false));
		seq.Append (griddle.DOMoveY (griddle.position.y + .1f, 0.2f, false)).OnComplete (() => {

			griddle.position = _srcPos;
			_isDropping = false;
			if (_step >= 2) {

		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Fabulous.mp3"),1f);
				ps.Stop ();
				SetMenuItem (MenuUI.Ingredient.flour300g);
				ExitScene (griddle.gameObject, Direction.Right);
				ShowNextButton ();
			}
		});
	}
	 
	// Update is called once per frame
	void Update () {
		 
	}
	protected override void OnNextButtonClick(){

		GoStep (4);
	}


}
}

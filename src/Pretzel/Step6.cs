/*
 * Runs the rolling step: the background changes, a finger shows the stick's path to its target,
 * and the next button appears once the stick reports it is finished.
 */
using UnityEngine;
using DG.Tweening;
namespace Pretzel{
public class Step6 : StepBase {

	public DynamicAsset bg;
	public StickForFlour stick;
	public Transform four;
	public Transform leftPos;
	public Transform rightPos;

	bool _isFinished;
	bool _isShowfinger;

	// Use this for initialization
	void Start () {
		base.Start();
		bg.url = "bg_cut/bg3.png";
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Rolling pin fall.mp3"),1f);
		FingerScript.doMoveFinger (finger.transform, stick.transform.position, four.position, 1.4f);
		_isShowfinger = true;
		EnableDragAndCollider (stick.gameObject);
	}
	public void OnRotate(){

		FingerScript.doMoveFinger (finger.transform, leftPos.position, rightPos.position, 1.4f);
	}
	// Update is called once per frame
	void Update () {
		// _isFinished keeps the next button from being shown again on later frames.
		if (!_isFinished && stick.isFinished) {
			_isFinished = true;
			ShowNextButton ();
		}
		if (_isShowfinger) {
			// Any mouse press hides the guide finger. _isShowfinger is never cleared, so this
			// repeats on every press.
			if (Input.GetMouseButtonDown (0)) {

				FingerScript.HideFinger (finger);
			}
		}
	}
	protected override void OnNextButtonClick(){
		
		bg.url = "bg_cut/bg2.png";
		GoStep (7);
	}


}
}

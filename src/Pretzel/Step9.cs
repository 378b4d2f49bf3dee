/*
 * Runs the folding step: each tap on col loads the next fold image and plays particles. The fourth
 * tap ends the step with a voice-over and the next button.
 */
using UnityEngine;
using DG.Tweening;

namespace Pretzel{
public class Step9 :  StepBase  {
	public DynamicAsset bg;
	int _step;

	public BoxCollider2D col;

	public DynamicAsset flour;
	public Particle2DSystem ps;
	// Use this for initialization
	void Start () {
		base.Start();
		bg.url = "bg_cut/bg3.png";
		FingerScript.doUpdownFinger (finger.transform, col.transform.position);
		 EnableTouchAndCollider (col.gameObject);
	}
	public void OnFlourClick(){

		if (_step >= 4) {
			
			return;
		}
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Magic effect.mp3"),1f);
		FingerScript.HideFinger (finger);
		_step++;

		// Fold images are numbered from 1, so the third tap loads fold3.png.
		flour.url = "5pretzel_cut/9/fold" + _step + ".png";
		ps.Play ();
		if (_step >= 4) {
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetVoiceOverPath ("Beautiful.mp3"),1f);
 			ShowNextButton ();
		}
	}
	 
	// Update is called once per frame
	void Update () {
	
	}
	protected override void OnNextButtonClick(){
		// Restores the background changed in Start before moving on.
		bg.url = "bg_cut/bg2.png";
		GoStep (10);

	}

}
}

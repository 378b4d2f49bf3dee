/*
 * Counts catch events. On the second one it starts a 10 second timed phase with a scaled-in
 * progress bar, a texture animation and a looped sound. When time runs out, the animation stops on
 * a fixed frame and the next button appears.
 */
using UnityEngine;
using DG.Tweening;

namespace Pretzel{
public class Step8 : StepBase {

	int _step;

	public  Transform[] arms;
	public  TextureSwitch texSwitch;

	public ProccessBar pb;
	bool _start;

	float _timePass;
	bool _isPlayedVoice;
	// Use this for initialization
	void Start () {
	}
	public void OnCatched(){

		_step++;

		if (_step >= 2) {
		 

			_start = true;
			pb.transform.localScale = Vector3.zero;
			pb.gameObject.SetActive (true);
			pb.transform.DOScale (Vector3.one, 0.5f);
			texSwitch.Play ();

		}
	}
	protected override void OnNextButtonClick(){
		
		GoStep (9);
	}
	 
	// Update is called once per frame
	void Update () {
		if (_start) {

			if (!_isPlayedVoice) {

				_isPlayedVoice = true;
				AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath ("Spring 2.mp3"),1f,true);
			}
			_timePass += Time.deltaTime;

			// Progress is elapsed time over 10 s; e.g. 2.5 s gives 0.25.
			pb.SetProccess (_timePass / 10f);

			if (_timePass >= 10) {

				if(_isPlayedVoice){

					_isPlayedVoice = false;
					AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath ("Spring 2.mp3"));


				}

				texSwitch.SetFrame (2);

				_start = false;
				texSwitch.Stop();

				ShowNextButton ();

			}
		}
	}
}
}

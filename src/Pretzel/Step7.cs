using UnityEngine;

namespace Pretzel{
public class Step7 : StepBase {

	// Use this for initialization
	void Start () {
	
	}
	/// <summary>
	/// Called from outside when the fold is done.
	/// </summary>
	public void OnFinished(){
		ShowNextButton ();
	}
	protected override void OnNextButtonClick(){
		
		GoStep (8);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
}

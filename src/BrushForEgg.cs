using UnityEngine;

// 画笔
public class BrushForEgg : MonoBehaviour
{
	SpriteDrag _drag;

	bool _isSendMsg = false;

	// Use this for initialization
	void Start ()
	{
		_drag = gameObject.GetComponent<SpriteDrag> ();
	}

	public void OnHover (Collider2D[] cols)
	{
		// Only the first hover counts; dragging is then locked so the egg brushing starts once.
		if (!_isSendMsg) {
			_isSendMsg = true;
			_drag.enabled = false;
			// The step object two levels up must handle OnStartEgg.
			transform.parent.parent.gameObject.SendMessage ("OnStartEgg");
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

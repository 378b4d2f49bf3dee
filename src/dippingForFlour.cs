/*
 * Plays a drag sound when dragging starts. On each OnHover call it sends OnDipping to the
 * grandparent once for every hovered collider named "chocolateInBowl".
 */
using UnityEngine;

// 蘸面粉
public class dippingForFlour : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		gameObject.GetComponent<SpriteDrag> ().OnBeginDragAction += OnDragBegin;
	}

	public void OnDragBegin(SpriteDrag drag)
	{
		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Drag corn.mp3"));
	}

	public void OnHover (Collider2D[] cols)
	{
		foreach (Collider2D col in cols) {
			if (col.name == "chocolateInBowl") {
				transform.parent.parent.gameObject.SendMessage ("OnDipping");
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

/*
 * Drives a flour-machine arm that slides in with dragging locked. When it is dragged over an
 * object whose name matches circleCol, it locks dragging, hides that object and moves to the catch
 * point, then plays particles and a sound and sends OnCatched to its parent.
 */
using DG.Tweening;
using UnityEngine;

// 面粉机  轴
public class armForFlour : MonoBehaviour
{

	public CircleCollider2D circleCol;

	public Transform inPos;
	public Transform catchPos;

	public Particle2DSystem ps;

	SpriteDrag _drag;

	// Use this for initialization
	void Start ()
	{
		_drag = gameObject.GetComponent<SpriteDrag> ();

		_drag.enabled = false;

		AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Robot.mp3"));
		transform.DOMove (inPos.position, 0.5f).OnComplete (() => {
			_drag.enabled = true;
		});
	}

	public void OnHover (Collider2D[] cols)
	{
		foreach (Collider2D col in cols) {
			if (circleCol.name == col.name) {
				_drag.enabled = false;
				col.gameObject.SetActive (false);

				CatchingFlour ();
				// Stops at the first match, so the catch runs only once per call.
				break;
			}
		}
	}

	public void CatchingFlour ()
	{
		transform.DOMove (catchPos.position, 0.5f).OnComplete (() => {
			ps.Play ();
			AudioManager.Instance.PlaySoundEffect (AudioPathManager.Instance.GetSoundPath ("Bread fall.mp3"));
			transform.parent.gameObject.SendMessage ("OnCatched");
		});
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}

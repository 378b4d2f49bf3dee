using UnityEngine;

namespace Pretzel
{
    public class Pretzel : MonoBehaviour
	{
		public Texture2D tex;

		public Rect rect;

		public AudioClip bgMusic;

		public Transform canvas;

		public int chocolateIndex = 4;

		// Use this for initialization
		void Start ()
		{
			if (bgMusic != null) {
				AudioManager.Instance.PlayBgMusic (bgMusic, true);
			}
			// Counts each time the pretzel scene starts.
			UIManager.instance.playCount++;
		}

		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}

/*
 * Holds the candy-ring choices that steps share as string fields, and builds the image paths for
 * rings. On start it enters the candy-ring module and adds one to the shared play count.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CandyRing
{
    public class CandyRing : MonoBehaviour
	{
		[HideInInspector]
		public string sugarName = "1";
		[HideInInspector]
		public string iceMoldName = "1";
		[HideInInspector]
		public string[] ringName = {"1", "1", "1", "1"};

		[HideInInspector]
		public int eatIndex = 1;

		// Use this for initialization
		void Start()
		{
			
			ModuleManager.Instance.EnterModule("food1.0_core_candyring", false);
            UIManager.instance.playCount++;
        }
		
		// Update is called once per frame
		void Update()
		{
			
		}

		/// <summary>
		/// Ring image from the ring_down folder; RingEatUrl builds the same file name one folder
		/// higher.
		/// </summary>
		public string RingUrl(string ringName)
		{
			return "1candy_ring_cut/6/ring_down/" + ringName + ".png";
		}

		public string RingEatUrl(string ringName)
		{
			return "1candy_ring_cut/6/" + ringName + ".png";
		}
	}
}

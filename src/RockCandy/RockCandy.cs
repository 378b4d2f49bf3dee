/*
 * Plays the assigned background music on loop if there is one, and adds one to the shared play
 * count each time it starts.
 */
using UnityEngine;


namespace RockCandy
{
    public class RockCandy : MonoBehaviour
    {
        public AudioClip bgMuis;

        public string sugarName;
        public string stickName;

        void Start()
        {
            if (bgMuis != null)
                AudioManager.Instance.PlayBgMusic(bgMuis, true);

            UIManager.instance.playCount++;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}

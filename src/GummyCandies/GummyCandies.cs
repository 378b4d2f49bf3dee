/*
 * Marks entry into the gummy candies module when the object starts and counts one more play on the
 * UI manager.
 */
namespace GummyCandies
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GummyCandies : MonoBehaviour
    {
        public string jello = "1";
        public string moldName = "1";

        private void Start()
        {
            ModuleManager.Instance.EnterModule("food1.0_core_gummycandies",false);
            UIManager.instance.playCount++;
        }

        private void Update()
        {
       
        }
    }
}

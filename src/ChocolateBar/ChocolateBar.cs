/*
 * On start, enters the chocolate-bar module through the module manager and adds one to the UI
 * manager's play count.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace ChocolateBar
{
	public class ChocolateBar : MonoBehaviour
	{

		public string chocolate = "1";

		void Start () {
			
			ModuleManager.Instance.EnterModule("food1.0_core_chocolatebar");
			UIManager.instance.playCount++;
		}

		void Update () {
			
		}
	}
}

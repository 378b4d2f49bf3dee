/*
 * Holds the GummyCandies component found in the step's parents, looked up when Init runs.
 */
using UnityEngine;

namespace GummyCandies
{
	public class StepBaseGummyCandies : StepBase
	{
		public GummyCandies gameInstance;
		protected void Init()
		{
			gameInstance = GetComponentInParent<GummyCandies>();
		}
	}
}

/*
 * Gives each step a reference to the CandyRing found on itself or a parent.
 */
using UnityEngine;

namespace CandyRing
{
    public class StepBaseCandyRing : StepBase
    {
        public CandyRing gameInstance;

        /// <summary>
        /// Must run before gameInstance is read.
        /// </summary>
        protected void Init()
        {
            gameInstance = GetComponentInParent<CandyRing>();
        }
    }
}

/*
 * Base for the chocolate bar steps. Init, which Step5 and Step7 call from Start, finds the
 * ChocolateBar component on a parent object.
 */
using UnityEngine;
using DG.Tweening;

namespace ChocolateBar
{
    public class StepBaseChocolateBar : StepBase
    {
        public ChocolateBar gameInstance;

        public StepBaseChocolateBar()
        {
        }
        protected void Init()
        {
            gameInstance = GetComponentInParent<ChocolateBar>();
        }
    }
}

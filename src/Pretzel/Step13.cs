/*
 * Plays the dipping step. Start loads the bowl, pretzel and drip images for the chocolate index
 * that Step12 stored on the root Pretzel component. The first OnDipping call plays the dip sounds
 * and the animation, and OnFinished shows the next button, which leads to Step14.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Pretzel
{
    public class Step13 : StepBase
    {
        public Animation anim;
        public DynamicAsset assetChocolateInBowl;
        public DynamicAsset assetChocolateOnFlour;
        public DynamicAsset assetLittleChocolate;
        bool _isPlaying = false;
        public void OnDipping()
        {
            if (!_isPlaying)
            {
                // _isPlaying is never cleared, so any later dipping call does nothing.
                _isPlaying = true;
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"), 1, 0.7f);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Fabulous.mp3"), 1, 0.7f);
                anim.Play();
            }

        }
        public void OnFinished()
        {
            ShowNextButton();
        }
        void Start()
        {
            // Mixture images use the 0-based index, so index 2 loads chocolate2_mixture and
            // chocolate2_mixture0.
            assetChocolateInBowl.url = "5pretzel_cut/12-14/mixture/chocolate" + transform.root.gameObject.GetComponent<Pretzel>().chocolateIndex + "_mixture.png";
            assetChocolateOnFlour.url = "5pretzel_cut/12-14/pretzel/" + transform.root.gameObject.GetComponent<Pretzel>().chocolateIndex + ".png";
            assetLittleChocolate.url = "5pretzel_cut/12-14/mixture/chocolate" + transform.root.gameObject.GetComponent<Pretzel>().chocolateIndex + "_mixture0.png";
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
        }
        protected override void OnNextButtonClick()
        {
            GoStep(StepName.Step14);
        }
        void Update()
        {

        }
    }
}

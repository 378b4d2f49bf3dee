/*
 * Runs the peanut-butter step: a bag slides into view, can be dragged and snaps back, and is then
 * tapped to pour into the pot. Start places the bag and turns on touch. A drag end returns the bag
 * to its resting spot and swaps drag for touch. A tap starts a chain of tweens that pours the
 * contents, fades the plate and pot sprites, then records the ingredient and shows the next
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step19 : StepBaseChocolateBar
    {
        public GameObject bag;
        public GameObject peanutInPot;
        public GameObject peanutInPlate;

        private Vector3 bagOriPos;
        private bool bagOpened;
        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            Init();

            AddDragActions(bag);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"), 1, 0);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Let's add 300 gram peanut butter into the bowl.mp3"), 1, 0);
            // The position is read before the slide-in tween starts, so its y is the resting
            // height for both the entry and every drag snap-back.
            bagOriPos = bag.transform.position;
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), enterTime).OnComplete(() =>
            {
                EnableTouchAndCollider(bag);
            });
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnSpriteClick(GameObject go)
        {
            // Touch is turned off first so a second tap cannot start another pour while the tweens
            // are still running.
            DisableTouchAndCollider(bag);
            var pos = bag.transform.position;
            bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(()=> 
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"), 1, 0);
                bag.transform.Find("PourMixture").GetComponent<Particle2DSystem>().Play();
                peanutInPlate.GetComponent<SpriteRenderer>().DOFade(0, 2);
                // Both fades last 2 seconds, and the pour particles stop only when the pot fade
                // ends.
                peanutInPot.GetComponent<SpriteRenderer>().DOFade(1, 2).OnComplete(() =>
                {
                    bag.transform.Find("PourMixture").GetComponent<Particle2DSystem>().Stop(false);
                    bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(new string[] { "Nice.mp3", "Good job.mp3" }), 1, 0);
                        ExitScene(bag, Direction.Right);
                        SetMenuItem(MenuUI.Ingredient.peanut_butter300g);
                        ShowNextButton();
                    });
                });
            });
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            // Wherever the bag is dropped, it returns to x 1.5 at its original height, and touch
            // is enabled only after it arrives.
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), 1).OnComplete(() =>
            {
                DisableDragAndCollider(bag);
                EnableTouchAndCollider(bag);
            });

        }

        protected override void OnNextButtonClick()
        {
            GoStep(20);
        }
    }
}

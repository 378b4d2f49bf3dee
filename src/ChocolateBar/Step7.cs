/*
 * Pours a bag of peanuts into the pot. The bag slides in to x 1.5 and the player taps it; it then
 * tilts while particles play and the peanut sprites cross-fade from plate to pot. Dragging the bag
 * only returns it to its place and re-arms the tap, and the next button leads to step 9.
 */
using UnityEngine;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step7 : StepBaseChocolateBar
    {
        public GameObject bag;
        public GameObject peanutInPot;
        public GameObject peanutInPlate;

        Vector3 bagOriPos;
        bool bagOpened = false;
        protected override void Start()
        {
            base.Start();

            Init();

            AddDragActions(bag);

            // Stored so that later moves keep the bag at its original height.
            bagOriPos = bag.transform.position;

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));

            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), enterTime).OnComplete(() =>
            {
                FingerScript.doUpdownFinger(finger.transform, bag.transform.position);
                EnableTouchAndCollider(bag);

            });
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnSpriteClick(GameObject go)
        {
            // Touch is turned off before the tween chain, so repeated taps cannot restart it.
            DisableTouchAndCollider(bag);
            FingerScript.HideFinger(finger);
            bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Spill corn kernal.mp3"));
                bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Play();
                // Both fades last 2 s, so the plate empties as the pot fills. The particles are
                // stopped when the pot fade completes.
                peanutInPlate.GetComponent<SpriteRenderer>().DOFade(0, 2);
                peanutInPot.GetComponent<SpriteRenderer>().DOFade(1, 2).OnComplete(() =>
                {
                    bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Stop();
                    bag.transform.DORotate(new Vector3(0, 0, 45), 0.5f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow! You are so talented.mp3"));
                        ExitScene(bag, Direction.Right);
                        ShowNextButton();

                    });
                });
            });
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            FingerScript.HideFinger(finger);
            // Returns the bag to the spot it slid into and switches it from dragging back to
            // tapping.
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y, 0), 1f).OnComplete(() =>
            {
                DisableDragAndCollider(bag);
                EnableTouchAndCollider(bag);
            });
        }

        protected override void OnNextButtonClick()
        {
            GoStep(9);
        }
    }
}

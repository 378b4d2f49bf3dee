/*
 * Runs the peanut-pouring step: the bag slides in, a click tips it, and the peanuts move from the
 * plate into the pot. Start records the bag's original position and enables clicking once the
 * slide-in ends. OnSpriteClick chains the tip, particle and fade tweens, then the finishing calls.
 * A drag release snaps the bag back to x = 1.5 and switches it from dragging to clicking.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace ChocolateBar
{
    public class Step3 : StepBaseChocolateBar
    {
        public GameObject bag;
        public GameObject peanutInPot;

        public GameObject peanutInPlate;
        /// <summary>
        /// Only y is reused, so the bag always rests at x = 1.5 on its starting height.
        /// </summary>
        Vector3 bagOriPos;
        bool bagOpened;

        protected override void Start()
        {
            base.Start();
            Init();

            AddDragActions(bag);

            bagOriPos = bag.transform.position;

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));

            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y), enterTime).OnComplete(() =>
                {
                    FingerScript.doUpdownFinger(finger.transform, bag.transform.position);
                    EnableTouchAndCollider(bag);
                });
        }

        void Update()
        {

        }

        public void OnSpriteClick(GameObject go)
        {
            // Disabled first so a second click can't restart the chain mid-pour.
            DisableTouchAndCollider(bag);
            FingerScript.HideFinger(finger);
            bag.transform.DORotate(new Vector3(0f, 0f, 45f), 0.5f).OnComplete(() =>
                {
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Spill corn kernal.mp3"), 1f, true);
                    bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Play();
                    // The plate fades out while the pot fades in over the same 2 s, so the peanuts
                    // appear to transfer.
                    peanutInPlate.GetComponent<SpriteRenderer>().DOFade(0f, 2f);
                    peanutInPot.GetComponent<SpriteRenderer>().DOFade(1f, 2f).OnComplete(() =>
                        {
                            bag.transform.Find("Cottongelatine").GetComponent<Particle2DSystem>().Stop(false);
                            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Spill corn kernal.mp3"));
                            // The bag is already at 45°, so this tween leaves the angle unchanged
                            // and only delays the finish by 0.5 s.
                            bag.transform.DORotate(new Vector3(0f, 0f, 45f), 0.5f).OnComplete(() =>
                                {
                                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow you are very talented.mp3"));
                                    ExitScene(bag, Direction.Right);
                                    SetMenuItem(MenuUI.Ingredient.peanut1kg);
                                    ShowNextButton();
                                });
                        });
                });
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {

            FingerScript.HideFinger(finger);

            // After any drag, the bag returns to its resting spot over 1 s and becomes click-only.
            bag.transform.DOMove(new Vector3(1.5f, bagOriPos.y), 1f).OnComplete(() =>
                {
                    DisableDragAndCollider(bag);
                    EnableTouchAndCollider(bag);
                });
        }

        protected override void OnNextButtonClick()
        {
            GoStep(4);
        }
    }
}

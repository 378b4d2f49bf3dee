/*
 * Lets the player eat the chosen candy in four taps, then offers eat again or next. Start shows a
 * tap hint and sets the ring and candy sprites from eatIndex and the CandyRing choices. Each tap
 * moves step forward and swaps in the next bite image. OnClickEatAgain restores the full candy and
 * sets step back to 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CandyRing
{
    public class StepEat : StepBaseCandyRing
    {
        /// <summary>
        /// Number of bites taken, from 0 to 4.
        /// </summary>
        int step = 0;
        public RectTransform eatAgain;
        public RectTransform tapEat;

        public GameObject candy;
        public GameObject ring;
        protected override void Start()
        {
            base.Start();
            Init();

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Voila cant wait to try.mp3"));

            EnableTouchAndCollider(candy);

            ShowTapEat();

            ring.GetComponent<DynamicAsset>().url = gameInstance.RingEatUrl(gameInstance.ringName[gameInstance.eatIndex]);
            candy.GetComponent<DynamicAsset>().url = "1candy_ring_cut/8-9/" + gameInstance.iceMoldName + "/" + gameInstance.sugarName + ".png";
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {
            Debug.Log("OnClickSingle: " + go.name);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("eat_cream.mp3"));

            // Uses step before the increment, so taps show bite images _0 to _3. For example, the
            // first tap shows "_0.png" and leaves step at 1.
            go.GetComponent<DynamicAsset>().url = "1candy_ring_cut/8-9/" + gameInstance.iceMoldName + "/" + gameInstance.sugarName + "_" + step + ".png";
            step++;

            // After the fourth bite the candy is hidden and takes no taps until eat again resets
            // it.
            if (step >= 4)
            {
                go.GetComponent<SpriteRenderer>().enabled = false;
                DisableTouchAndCollider(go);

                ShowEatAgain();
                ShowNextButton();
            }
        }

        public void OnClickEatAgain()
        {
            HideEatAgain();
            ResetTapEat();
            step = 0;

            ShowNextButton();
        }

        /// <summary>
        /// StepDone comes before GoMap, so the step is recorded before leaving.
        /// </summary>
        protected override void OnNextButtonClick()
        {
            StepDone();

            HideEatAgain();

            GoMap();
        }

        /// <summary>
        /// Pops the hint in after 0.5 s, holds it for 1 s, shrinks it out, then deactivates it.
        /// </summary>
        public void ShowTapEat()
        {
            tapEat.localScale = Vector3.zero;
            tapEat.gameObject.SetActive(true);
            tapEat.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate ()
            {
                tapEat.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(delegate ()
                {
                    tapEat.gameObject.SetActive(false);
                }).SetDelay(1);
            }).SetDelay(0.5f);

        }
        public void HideEatAgain()
        {
            eatAgain.gameObject.SetActive(false);
        }
        public void ShowEatAgain()
        {
            eatAgain.localScale = Vector3.zero;
            eatAgain.gameObject.SetActive(true);
            eatAgain.DOScale(Vector3.one, 0.5f).SetDelay(0.2f);
        }

        /// <summary>
        /// Turns the renderer and collider back on, undoing what the fourth bite did.
        /// </summary>
        private void ResetTapEat()
        {
            candy.GetComponent<DynamicAsset>().url = "1candy_ring_cut/8-9/" + gameInstance.iceMoldName + "/" + gameInstance.sugarName + ".png";
            candy.SetActive(true);
            candy.GetComponent<SpriteRenderer>().enabled = true;
            EnableTouchAndCollider(candy);
        }
    }
}

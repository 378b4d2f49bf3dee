/*
 * Runs the eating stage for a chocolate bar. Start loads the bar sprite and the bite texture for
 * the chosen chocolate index, hooks every eat item's done event and leaves all the items locked.
 * Tapping the whole bar swaps in the food layer and unlocks the first item. Each finished item
 * unlocks the next, and after the last one the eat-again and next buttons appear. Eating again
 * restores every piece and restarts the same chain, while the next button ends the step and
 * returns to the map.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace ChocolateBar
{
    /// <summary>
    /// 吃巧克力棒.
    /// </summary>
    public class StepEatFood : StepBaseChocolateBar
    {
        public GameObject food;
        public GameObject chocalate;
        /// <summary>
        /// The eat items.
        /// </summary>
        public Transform[] eatItems;
        /// <summary>
        /// Count of finished eat items; it equals eatItems.Length once everything has been eaten.
        /// </summary>
        private int currentEatIndex;
        /// <summary>
        /// The TapEat that currently accepts bites; it stays null until the first reset.
        /// </summary>
        private TapEat nowTapEat;
        /// <summary>
        /// 吃第二次按钮.
        /// </summary>
        public RectTransform eatAgain;
        public RectTransform tapEat;

        private IEnumerator Start()                         // 场景开始
        {
            base.Start();
            Init();

            // 声音
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Voila cant wait to try.mp3"));

            // 颜色
            chocalate.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("image/4chocolate_bar_cut/24-29/chocolate_bar/chocolate_bar" + gameInstance.chocolate + "_0");

            FingerScript.doUpdownFinger(finger.transform, chocalate.transform.position);

            // The "_1" texture of the same chocolate index feeds the painter that bites erase,
            // while the whole-bar sprite uses "_0".
            food.transform.Find("EatLayer_Food").GetComponent<RenderTexturePainter>().sourceTexture =
                Resources.Load<Texture>("image/4chocolate_bar_cut/24-29/chocolate_bar/chocolate_bar" + gameInstance.chocolate + "_1");

            foreach (var item in eatItems)
            {
                item.GetComponent<TapEat>().onEateDone += onEatDone;
                // Items stay locked until the whole bar is tapped and ResetTapEat unlocks the
                // first one.
                item.GetComponent<TapEat>().enableEat = false;
            }

            EnableTouchAndCollider(chocalate);

            yield return new WaitForEndOfFrame();
        }

        /// <summary>Resets the tap eat.</summary>
        private void ResetTapEat()
        {
            currentEatIndex = 0;
            if (nowTapEat == null)
            {
                nowTapEat = eatItems[0].GetComponent<TapEat>();
                nowTapEat.enableEat = true;
            }
            else
            {
                // Locks the previous item before the chain restarts, so it can no longer take
                // bites.
                nowTapEat.enableEat = false;
                nowTapEat = eatItems[0].GetComponent<TapEat>();
                nowTapEat.enableEat = true;
            }
        }

        /// <summary>Shows the eat again.</summary>
        public void ShowEatAgain()
        {
            eatAgain.localScale = Vector3.zero;
            eatAgain.gameObject.SetActive(true);
            eatAgain.DOScale(Vector3.one, 0.5f).SetDelay(0.2f);
        }

        /// <summary>Hides the eat again.</summary>
        public void HideEatAgain()
        {
            eatAgain.gameObject.SetActive(false);
        }

        /// <summary>Shows the tap eat.</summary>
        public void ShowTapEat()
        {
            // Timeline: a 0.5 s delay, a 0.5 s grow with overshoot, a 1 s hold, a 0.5 s shrink,
            // then the hint is deactivated, about 2.5 s in all.
            tapEat.localScale = Vector3.zero;
            tapEat.gameObject.SetActive(true);

            // 先放大 1 秒后缩小
            tapEat.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                tapEat.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    tapEat.gameObject.SetActive(false);
                }).SetDelay(1f);
            }).SetDelay(0.5f);
        }

        /// <summary>Ons the eat done.</summary>
        private void onEatDone()
        {
            currentEatIndex++;
            // With three items, the third completion raises the index to 3, so the buttons show
            // instead of a next target, and the index minus one still names the item just
            // finished.
            if (currentEatIndex == eatItems.Length)
            {
                ShowEatAgain();
                ShowNextButton();
                // Removing before adding keeps a single subscription, because OnClickEatAgain also
                // subscribes and this branch can be reached again.
                _nextButtonClick -= OnNextButtonClick;
                _nextButtonClick += OnNextButtonClick;
            }
            else
            {
                NextEatTarget();
            }

            eatItems[currentEatIndex - 1].GetComponent<TapEat>().ClearPainter();
        }

        /// <summary>当点击下一步按钮时，完成本步骤并返回地图。</summary>
        private void OnNextButtonClick()
        {
            StepDone();
            foreach (var item in eatItems)
            {
                item.GetComponent<TapEat>().enableEat = false;
            }

            HideEatAgain();
            GoMap();
        }

        private void NextEatTarget()
        {
            nowTapEat.enableEat = false;
            nowTapEat = eatItems[currentEatIndex].GetComponent<TapEat>();
            nowTapEat.enableEat = true;
        }

        /// <summary>吃第二次</summary>
        public void OnClickEatAgain()
        {
            HideEatAgain();
            // Erasing is turned off to restore every full piece, then turned back on so it can be
            // bitten again.
            foreach (var item in eatItems)
            {
                item.GetComponent<RenderTexturePainter>().isErase = false;
                item.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
                item.GetComponent<RenderTexturePainter>().isErase = true;
            }
            food.SetActive(false);
            chocalate.SetActive(true);
            // The whole bar gets its touch back so it can be tapped again to start the next round.
            EnableTouchAndCollider(chocalate);
            ShowTapEat();
            ResetTapEat();
            ShowNextButton();
            _nextButtonClick -= OnNextButtonClick;
            _nextButtonClick += OnNextButtonClick;
        }

        /// <summary>
        /// Ons the click single.
        /// </summary>
        /// <param name="go">Go.</param>
        public void OnClickSingle(GameObject go)
        {
            // Hides the tapped whole bar and shows in its place the food layer, whose items take
            // the bites.
            go.SetActive(false);
            food.SetActive(true);
            ResetTapEat();
            FingerScript.HideFinger(finger);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("BITE.mp3"));
            ShowTapEat();
        }
    }
}

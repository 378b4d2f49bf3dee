/*
 * Runs the pouring step: each mould in foodBar is clicked once and then animated dipping into the
 * pot four times, revealing its chocolate pieces one dip at a time. Start sets the pot and piece
 * images from the flavour chosen earlier (gameInstance.chocolate) and enables the moulds. A
 * clicked mould goes into complatedFoodBar before its animation starts. All moulds stay disabled
 * while one is animating, and when it returns, either the next button appears (all done) or the
 * unfinished moulds are re-enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ChocolateBar
{
    public class Step25 : StepBaseChocolateBar
    {

        public Transform stoveBelt;
        public GameObject chocolateInPot;
        public GameObject plate;

        public GameObject[] foodBar;
        /// <summary>
        /// Moulds already poured. EnableFoodBar skips them, and its count against foodBar.Length
        /// decides when the step is finished.
        /// </summary>
        public List<GameObject> complatedFoodBar;

        protected override void Start()
        {
            base.Start();
            Init();
            complatedFoodBar = new List<GameObject>();
            // Image 7 is the finished-mix image for the chosen flavour.
            chocolateInPot.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/24-29/mix/chocolate" + gameInstance.chocolate + "_7.png";

            for (int i = 0; i < foodBar.Length; i++)
            {
                for (int j = 0; j < foodBar[i].transform.childCount; j++)
                {
                    // Every child of a mould must be named chocolate1..N in order, because
                    // children are looked up by that name and not by index; a differently named
                    // child makes Find return null here.
                    foodBar[i].transform.Find("chocolate" + (j + 1)).GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/24-29/flow_chocolate/flow_chocolate" + gameInstance.chocolate + "_" + (j + 1) + ".png";
                }
            }

            EnableFoodBar();

            FingerScript.doUpdownFinger(finger.transform, foodBar[0].transform.position);

        }

        /// <summary>
        /// Re-enables only the moulds not yet poured, so a finished mould can't be clicked again.
        /// </summary>
        void EnableFoodBar()
        {
            for (int i = 0; i < foodBar.Length; i++)
            {
                if (complatedFoodBar.Contains(foodBar[i]))
                {
                    DisableTouchAndCollider(foodBar[i]);
                }
                else
                {
                    EnableTouchAndCollider(foodBar[i]);
                }
            }
        }

        void DisableFoodBar()
        {
            for (int i = 0; i < foodBar.Length; i++)
            {
                DisableTouchAndCollider(foodBar[i]);
            }
        }

        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {

            Debug.Log("OnClickSingle: " + go.name);
            FingerScript.HideFinger(finger);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Drag corn.mp3"));

            // Captured before any tween so the mould can return to its starting place at the end.
            var oriPos = go.transform.position;
            DisableFoodBar();
            // Added before the animation, so the completion check in the final callback already
            // counts this mould.
            complatedFoodBar.Add(go);

            Vector3 topPos = new Vector3(-1.33f, 2.41f, 0f);
            // The dip point is one unit straight below the hover point above the pot.
            Vector3 insidePos = topPos + new Vector3(0f, -1f);

            // There are four cycles of rotate, dip and rise, each step lasting 0.5 s. Together
            // with the opening 0.5 s move and the 0.5 s pause, the sequence runs 7 s before the 1
            // s return. Each dip reveals one child: chocolate1 at 180°, chocolate2 at 90°,
            // chocolate4 at 0° and chocolate3 at 270°.
            var seq = DOTween.Sequence();
            seq.Append(go.transform.DOMove(topPos, 0.5f));

            seq.Append(go.transform.DORotate(new Vector3(0f, 0f, 180f), 0.5f));
            seq.Append(go.transform.DOMove(insidePos, 0.5f));
            seq.AppendCallback(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"));
                    go.transform.Find("chocolate1").gameObject.SetActive(true);
                });

            seq.Append(go.transform.DOMove(topPos, 0.5f));

            seq.Append(go.transform.DORotate(new Vector3(0f, 0f, 90f), 0.5f));
            seq.Append(go.transform.DOMove(insidePos, 0.5f));
            seq.AppendCallback(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"));
                    go.transform.Find("chocolate2").gameObject.SetActive(true);
                });

            seq.Append(go.transform.DOMove(topPos, 0.5f));

            seq.Append(go.transform.DORotate(new Vector3(0f, 0f, 0f), 0.5f));
            seq.Append(go.transform.DOMove(insidePos, 0.5f));
            seq.AppendCallback(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"));
                    go.transform.Find("chocolate4").gameObject.SetActive(true);
                });

            seq.Append(go.transform.DOMove(topPos, 0.5f));

            seq.Append(go.transform.DORotate(new Vector3(0f, 0f, 270f), 0.5f));
            seq.Append(go.transform.DOMove(insidePos, 0.5f));
            seq.AppendCallback(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"));
                    go.transform.Find("chocolate3").gameObject.SetActive(true);
                });

            seq.Append(go.transform.DOMove(topPos, 0.5f));

            seq.AppendInterval(0.5f);

            seq.AppendCallback(() =>
                {
                    // The return tween is started from a callback, so it is not part of seq and
                    // runs after the sequence ends.
                    go.transform.DOMove(oriPos, 1f).OnComplete(() =>
                        {
                            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Fabulous.mp3"));
                            // When every mould has been poured the step ends; otherwise the
                            // remaining moulds become clickable again.
                            if (complatedFoodBar.Count >= foodBar.Length)
                            {
                                ShowNextButton();
                            }
                            else
                            {
                                EnableFoodBar();
                            }


                        });
                });

        }

        protected override void OnNextButtonClick()
        {
            GoStep("Eat");
        }
    }
}

/*
 * Runs one recipe step as a fixed chain. A belt slides in, then the player spoons in sugar, drags
 * and taps the milk box to pour it, drags the glucose syrup, and spoons the cream cheese into the
 * bowl. Each stage enables only the next object's drag or touch, and only when its own last tween
 * finishes, so stages cannot overlap or run out of order. The drag and click handlers dispatch on
 * GameObject names, so the scene objects must keep the names "SugarSpoon", "MilkBox",
 * "glucose_syrup" and "CreamSpoon". The milk fill is a timed loop that shares the times counter
 * with the reset path, and the step ends with the next button leading to step 6.
 */
using UnityEngine;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step5 : StepBaseChocolateBar
    {
        public GameObject bowl;
        public GameObject sugar;
        public GameObject sugar1;

        public GameObject sugarSpoon;
        public GameObject sugarInSpoon;
        public GameObject sugarInBowl;

        public GameObject milkBox;
        public GameObject milkInBox;
        public GameObject milkInBowl;

        public Transform sugarBelt;
        public GameObject glucoseSyrup;

        public GameObject glucoseSyrupInPot;

        public GameObject creamBox;
        public GameObject creamSpoon;
        public GameObject creamInSpoon;
        public GameObject creamInBowl;

        /// <summary>
        /// Counts DropMilk ticks. It drives both the material's clip vector and the milk alpha, and
        /// ResetOriData sets it back to 0.
        /// </summary>
        int times = 0;
        /// <summary>
        /// At 30 ticks the fill stops. The alpha is then 0.0333 * 30 = 1, and the clip vector's
        /// last component has reached -1.055 + 0.0703 * 30 = 1.055.
        /// </summary>
        const int maxTimes = 30;
        protected override void Start()
        {
            base.Start();

            Init();

            // Registers drag callbacks only. Enabling each object's drag is left to the chain,
            // which starts with the sugar spoon when the belt arrives.
            AddDragActions(sugarSpoon);
            AddDragActions(milkBox);
            AddDragActions(glucoseSyrup);
            AddDragActions(creamSpoon);

            // Starts the chain; nothing can be dragged until this tween completes.
            BeltMoveIn();
        }

        protected override void Comeout()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
        }

        protected override void ResetOriData(GameObject go)
        {
            // Locks the milk box and the sugar spoon again and empties the milk fill.
            base.ResetOriData(go);

            DisableDragAndCollider(milkBox);
            DisableTouchAndCollider(milkBox);

            DisableDragAndCollider(sugarSpoon);

            times = 0;

            // With times at 0, the fourth component equals the second, -1.055. This is the same
            // value DropMilk's formula starts from before its first increment.
            Vector4 clipRect = new Vector4(-1.82f, -1.055f, 3.64f, -1.055f + 0.07033333f * times);
            Debug.Log("vec4.w: " + clipRect.w);

            milkInBowl.GetComponent<SpriteRenderer>().materials[0].SetVector("_Rect", clipRect);
        }



        void BeltMoveIn()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Then, add 200 gram sugar, 300 milliliter milk.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("300 gram cream cheese.mp3"),1f,4.7f);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("200 milliliter glucose syrup into the pan.mp3"),1f,6.8f);

            Vector3 beltPos = sugarBelt.position;
            // Moves the belt left by one screen width over 3 s and keeps its y. Its z becomes 0
            // because the two-argument Vector3 constructor is used.
            sugarBelt.DOMove(new Vector3(beltPos.x - Native2dScreenUtil.GetScreenWidth(), beltPos.y), 3f).OnComplete(() =>
            {
                // First unlock in the chain.
                EnableDragAndCollider(sugarSpoon);
            });
        }

        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {
            // Only the milk box is tappable. Its touch is enabled once milkBoxAction has moved it
            // over the bowl.
            switch (go.name)
            {
                case "MilkBox":
                    PouringMilk();
                    // Touch is turned off right after the pour starts, so a second tap cannot
                    // start another pour sequence and a second repeating DropMilk.
                    DisableTouchAndCollider(go);
                    break;
            }
        }

        protected override void OnPrevBeginDragAction(SpriteDrag drag)
        {
        }
        protected override void OnDragAction(SpriteDrag drag)
        {

        }
        protected override void OnBeginDragAction(SpriteDrag spriteDrag)
        {
            Debug.Log("OnDragEndAction: " + spriteDrag.gameObject.name);
            switch (spriteDrag.gameObject.name)
            {
                case "SugarSpoon":
                    sugarInSpoon.SetActive(true);
                    // Order 200 draws the dragged spoon above sprites with a lower order, and 201
                    // keeps the sugar drawn above the spoon.
                    spriteDrag.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 200;
                    sugarInSpoon.GetComponent<SpriteRenderer>().sortingOrder = 201;
                    break;
                case "CreamSpoon":
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pouring sauce.mp3"));
                    break;
            }
        }
        protected override void OnEndDragAction(SpriteDrag spriteDrag)
        {
            Debug.Log("OnDragEndAction: " + spriteDrag.gameObject.name);

            // Each end-drag case disables the dragged object's drag at once, while its animation
            // plays later through tweens.
            switch (spriteDrag.gameObject.name)
            {
                case "MilkBox":
                    milkBoxAction();
                    DisableDragAndCollider(spriteDrag.gameObject);
                    break;
                case "SugarSpoon":
                    sugarSpoonAction();
                    DisableDragAndCollider(spriteDrag.gameObject);
                    break;
                case "CreamSpoon":
                    creamSpoonAction();
                    DisableDragAndCollider(spriteDrag.gameObject);
                    break;
                case "glucose_syrup":
                    var t_s = DOTween.Sequence();
                    // Moves the bottle to a fixed world point, not one relative to the pot, then
                    // tilts it 45 degrees.
                    t_s.Append(spriteDrag.gameObject.transform.DOMove(new Vector3(0, 0.5f, 0), 0.5f));
                    t_s.Append(spriteDrag.gameObject.transform.DORotate(new Vector3(0, 0, 45), 0.5f));
                    t_s.AppendCallback(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pouring sauce.mp3"));
                        glucoseSyrup.transform.Find("fall").gameObject.SetActive(true);
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().enabled = true;
                        // The alpha is set to 0 after the renderer is enabled, so the syrup fades
                        // in over the 1 s tween instead of popping in.
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().DOFade(1, 1);
                    });
                    // The 1 s wait matches the 1 s fade, so the stream is hidden once the pot
                    // sprite is fully opaque.
                    t_s.AppendInterval(1f);

                    t_s.AppendCallback(() =>
                    {
                        glucoseSyrup.transform.Find("fall").gameObject.SetActive(false);
                        spriteDrag.gameObject.transform.DORotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
                        {
                            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Nice.mp3"));
                            ExitScene(spriteDrag.gameObject, Direction.Left);

                            // Ends the glucose stage: it unlocks the cream spoon and calls
                            // UIManager to unlock the screen.
                            SetMenuItem(MenuUI.Ingredient.glucose_syrup400ml);
                            EnableDragAndCollider(creamSpoon);
                            UIManager.instance.UnlockScreen();
                        });
                    });
                    // Runs as soon as the sequence is built, before any of its tweens play, so the
                    // bottle cannot be dragged again mid-pour.
                    DisableDragAndCollider(spriteDrag.gameObject);
                    break;
            }
        }

        void milkBoxAction()
        {
            // Parks the box 1 unit right of and 1.5 units above the milk in the bowl. Only after
            // it arrives does it accept a tap, which starts PouringMilk through OnClickSingle.
            milkBox.transform.DOMove(new Vector3(milkInBowl.transform.position.x + 1f, milkInBowl.transform.position.y + 1.5f, 0f), 1f).OnComplete(() =>
            {
                EnableTouchAndCollider(milkBox);
            });

        }

        void DropMilk()
        {
            // Example: on the 15th tick the fourth component is -1.055 + 0.07033 * 15 = 0 and the
            // alpha is 0.5, so the fill is halfway.
            times++;
            Vector4 clipRect = new Vector4(-1.82f, -1.055f, 3.64f, -1.055f + 0.07033333f * times);
            Debug.Log("vec4.w: " + clipRect.w);

            milkInBowl.GetComponent<SpriteRenderer>().materials[0].SetVector("_Rect", clipRect);
            milkInBowl.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.033333335f * times);
            if (times >= maxTimes)
            {
                // Cancels the repeating call set up in PouringMilk; the string must match the
                // method name.
                CancelInvoke("DropMilk");
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
            }
        }

        void PouringMilk()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pouring juice.mp3"));
            var t_s = DOTween.Sequence();
            t_s.Append(milkBox.transform.DORotate(new Vector3(0, 0, 60), 0.5f));
            t_s.AppendCallback(() =>
            {
                milkInBox.SetActive(true);
                // Ticks every 1/30 s with no initial delay, so the 30 ticks take about one second,
                // roughly the length of the interval that follows.
                InvokeRepeating("DropMilk", 0f, 0.033333335f);
            });
            t_s.AppendInterval(1f);
            t_s.AppendCallback(() =>
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good.mp3"));
                // A duration of 0 snaps the box upright before it leaves.
                milkBox.transform.DORotate(new Vector3(0, 0, 0), 0);
                ExitScene(milkBox, Direction.Right);
                SetMenuItem(MenuUI.Ingredient.milk300ml);
                milkInBox.SetActive(false);
                milkInBowl.SetActive(true);

                // Next unlock in the chain.
                EnableDragAndCollider(glucoseSyrup);
            });
        }

        void sugarSpoonAction()
        {
            sugarInSpoon.SetActive(true);
                var t_s = DOTween.Sequence();
                // The target x is the bowl's x plus half the spoon collider's width minus 0.3, and
                // y is 3 above the bowl. For example, a collider width of 2 gives x = bowl.x +
                // 0.7.
                t_s.Append(sugarSpoon.transform.DOMove(new Vector3(sugarInBowl.transform.position.x + sugarSpoon.GetComponent<BoxCollider2D>().size.x / 2.0f - 0.3f, sugarInBowl.transform.position.y + 3f, 0), 1f));
                t_s.AppendCallback(() =>
                {
                    sugarInSpoonAction(sugarSpoon);
                });
        }

        void sugarInSpoonAction(GameObject pSugarSpoon)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Spoon.mp3"));
            // Only the sugar sprite drops. It moves straight down from its current x to 0.5 above
            // the bowl, in 0.5 s at constant speed.
            sugarInSpoon.transform.DOMove(new Vector3(sugarInSpoon.transform.position.x, sugarInBowl.transform.position.y + 0.5f, 0), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // Hides the spoon and swaps the spoon's sugar for the bowl's sugar, then unlocks
                // dragging of the milk box.
                sugarSpoon.SetActive(false);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Fabulous.mp3"));
                ExitScene(sugar1, Direction.Left);
                SetMenuItem(MenuUI.Ingredient.sugar400g);
                sugarInSpoon.SetActive(false);
                sugarInBowl.SetActive(true);
                EnableDragAndCollider(milkBox);
            });
        }

        void creamSpoonAction()
        {
            creamInSpoon.SetActive(true);
            var t_s = DOTween.Sequence();
            // Uses the same placement rule as the sugar spoon, measured against the cream in the
            // bowl.
            t_s.Append(creamSpoon.transform.DOMove(new Vector3(creamInBowl.transform.position.x + creamSpoon.GetComponent<BoxCollider2D>().size.x / 2.0f - 0.3f, creamInBowl.transform.position.y + 3f, 0), 1f));
            t_s.AppendCallback(() =>
            {
                creamInSpoonAction(creamSpoon);

            });
        }
        void creamInSpoonAction(GameObject pCreamSpoon)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pouring sauce.mp3"));
            creamInSpoon.transform.DOMove(new Vector3(creamInSpoon.transform.position.x, creamInBowl.transform.position.y + 0.5f, 0), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                creamSpoon.SetActive(false);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"));
                ExitScene(creamBox, Direction.Left);
                SetMenuItem(MenuUI.Ingredient.cream_cheese300g);
                creamInSpoon.SetActive(false);
                creamInBowl.SetActive(true);
                // Last stage of the step; the next button leads to OnNextButtonClick.
                ShowNextButton();
            });
        }
        protected override void OnNextButtonClick()
        {
            GoStep(6);
        }
    }
}

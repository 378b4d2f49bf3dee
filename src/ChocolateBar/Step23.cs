/*
 * Runs the chocolate pick-and-cut step: the player picks one of five chocolate flavours from a
 * scrolling list, cuts the chosen chunk by clicking the box, then holds the arm's agitator on
 * until mixing completes. Start builds the list, fires up the stove and schedules the belts to
 * slide in; OnClickItem stores the chosen item's name in gameInstance.chocolate, and every later
 * image path is built from that value. Three box clicks in cutButter swap in the chunk and mix
 * images and then lower the arm. OnAgitatorOn and OnAgitatorOff start and pause a repeating Mix
 * call, and mixTime carries over between them.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ChocolateBar
{
    public class Step23 : StepBaseChocolateBar
    {
        /// <summary>
        /// Item list
        /// </summary>
        public Transform scrollRect;                //滚动条
        public Transform scrollItem;                //可滚动Item
        public Transform itemsParent;

        /// <summary>
        /// Both belts are tweened sideways out of view in BeltMoveIn once the step has started.
        /// </summary>
        public Transform sugarBelt;
        public Transform stoveBelt;

        public GameObject box;
        public GameObject butter;
        public GameObject sugarInPot;
        public GameObject bowl;
        public GameObject fire;
        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public GameObject ingredients;

        public ProccessBar proccessBar;
        /// <summary>
        /// Counts box clicks; cutButter uses it to pick the chunk and mix images and to decide when
        /// cutting is over.
        /// </summary>
        int butterCuts = 0;
        /// <summary>
        /// Seconds between repeated Mix calls, and also how much mixTime grows on each call. Start
        /// also passes it to ScheduleManager.
        /// </summary>
        const float mixRate = 0.1f;
        /// <summary>
        /// mixTime at which mixing ends, giving roughly 80 Mix calls of agitator-on time.
        /// </summary>
        const float maxMixTime = 8f;
        const int maxMixStep = 6;
        /// <summary>
        /// Total agitator time so far. It is kept across OnAgitatorOff, so turning the agitator
        /// back on resumes the mix instead of restarting it.
        /// </summary>
        float mixTime = 0f;

        protected override void Start()
        {
            base.Start();
            Init();

            ShowItems();

            // BeltMoveIn is handed to ScheduleManager instead of being called directly here.
            ScheduleManager.Schedule(() => BeltMoveIn(), mixRate, false, 1f);

            fire.SetActive(true);

        }

        void Update()
        {

        }

        void ShowItems()
        {
            // Clears old entries so repeated calls do not stack duplicate items.
            UIManager.DestroyChildren(itemsParent);
            for (int i = 0; i < 5; i++)
            {
                // Flavours are numbered 1 to 5, and each list entry shows the first chunk image of
                // its flavour.
                string icon_url = "4chocolate_bar_cut/24-29/chunk/chocolate" + (i + 1) + "_chunk1.png";

                var item = GameObject.Instantiate(scrollItem.gameObject);
                var icon = item.transform.Find("Box/Icon").GetComponent<DynamicAsset>();
                icon.url = icon_url;
                Transform t = item.transform;
                t.SetParent(itemsParent);
                t.localScale = Vector3.one;
                // The name must be the flavour number: OnClickItem copies it into
                // gameInstance.chocolate and runs int.Parse on it.
                item.name = (i + 1).ToString();
                item.SetActive(true);

                LockItem(item, ItemType.eChocolatebar, i, typeof(ButtonClickHandle), false);
            }

            SetGridRect(itemsParent.gameObject, 5);
        }

        void BeltMoveIn()
        {

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Selection bar move in.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow So many flavors.mp3"));

            var rect = sugarBelt.GetComponent<RectTransform>();
            Vector3 worldPoint;
            // The screen point lies one full screen width left of the left edge. It is converted
            // to world space on the belt's plane, so the belt ends just off screen whatever the
            // resolution.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(-Screen.width, 0), Camera.main, out worldPoint);
            // Only x changes, so the belt slides horizontally over 3 seconds.
            sugarBelt.DOMove(new Vector3(worldPoint.x, sugarBelt.position.y, sugarBelt.position.z), 3f);

            var oriPos = stoveBelt.position;
            // The two-component Vector3 constructor sets z to 0, so the stove belt also moves to z
            // = 0 as it shifts 7.68 units left.
            stoveBelt.DOMove(new Vector3(oriPos.x - 7.68f, oriPos.y), 3f);

        }

        void ShowItem(Transform item, bool show = true)
        {
            item.Find("Box/Icon").GetComponent<Image>().enabled = show;
        }

        /// <summary>
        /// Shows the icon on every list entry, undoing a previous selection's hidden icon.
        /// </summary>
        void ResetItems()
        {
            foreach (Transform child in itemsParent)
            {
                ShowItem(child, true);
            }

        }

        protected override void OnClickItem(GameObject itemObj)
        {

            Debug.Log("Step2::OnClickItem");

            // Reset first, then hide only the clicked entry's icon. That way exactly one entry
            // appears taken out even if the player changes their choice.
            ResetItems();
            ShowItem(itemObj.transform, false);
            gameInstance.chocolate = itemObj.name;

            // Input stays locked while the box flies in, and the tween's completion callback
            // unlocks it.
            UIManager.instance.LockScreen(-1f);

            string[] keys = { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Fabulous.mp3", "Beautiful.mp3", "Good.mp3" };
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(keys));

            int index = int.Parse(itemObj.name);

            Debug.Log("color index: " + index);

            box.SetActive(true);
            box.transform.position = itemObj.transform.position;
            // The box shows the same first-chunk image as the chosen list entry, so it appears to
            // lift out of the list.
            box.transform.Find("Icon").GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/24-29/chunk/chocolate" + gameInstance.chocolate + "_chunk1.png";
            // The box can't be clicked until it reaches (0.5, 0.5, 0), which keeps box clicks from
            // racing the flight.
            DisableTouchAndCollider(box);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            box.transform.DOMove(new Vector3(0.5f, 0.5f, 0f), 1f).OnComplete(() =>
                {
                    EnableTouchAndCollider(box);
                    UIManager.instance.UnlockScreen();
                });
        }

        void OnUnlock(GameObject go)
        {
        }

        public void OnClickSingle(GameObject go)
        {

            Debug.Log("OnClickSingle: " + go.name);

            switch (go.name)
            {
                // Each click on "box" makes one cut and pushes the sugar ItemBox further right.
                // The lock taken here is released in this class only when Mix finishes.
                case "box":
                    cutButter();
                    SugarBoxesAction();
                    UIManager.instance.LockScreen(-1f);
                    break;
                default:
                    break;
            }

        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {

        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {

        }

        void SugarBoxesAction()
        {
            var itemBox = sugarBelt.Find("ItemBox").gameObject;

            // The box is pushed 1536 to the right of where it stands, off the screen.
            itemBox.transform.DOLocalMoveX(itemBox.transform.localPosition.x + 1536f, 1f);

        }

        /// <summary>
        /// Counts clicks. The first two clicks advance the chunk image (chunk2, then chunk3) and
        /// the mix image (_1, then _2). The third click ends cutting and lowers the arm for mixing.
        /// </summary>
        void cutButter()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));

            butterCuts++;

            if (butterCuts < 3)
            {
                // With flavour 3 and butterCuts = 1, this builds
                // ".../chunk/chocolate3_chunk2.png".
                butter.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/24-29/chunk/chocolate" + gameInstance.chocolate + "_chunk" + (butterCuts + 1) + ".png";

                var t = mixture.transform;
                if (t != null)
                {
                    t.gameObject.SetActive(true);
                    t.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/24-29/mix/chocolate" + gameInstance.chocolate + "_" + butterCuts + ".png";
                }
            }
            else
            {
                butter.SetActive(false);

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                var oriPos = arm.transform.position;
                // The arm keeps its x and drops to y = 2.5 over enterTime.
                arm.transform.DOMove(new Vector3(oriPos.x, 2.5f, 0f), enterTime);
                proccessBar.gameObject.SetActive(true);

                // Stops further box clicks and hands control to the arm by making it draggable.
                DisableTouchAndCollider(butter.transform.parent.gameObject);
                EnableDragAndCollider(arm);

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
            }

        }

        /// <summary>
        /// Called every mixRate seconds through InvokeRepeating. Each call adds 0.1 to mixTime and
        /// maps it to an image step of size 8/6 ≈ 1.33 s. At mixTime 2.0, 2.0 / 1.33 = 1.5, which
        /// truncates to 1, so step = 4 and image 5 is requested. Steps start at 3 because images 1
        /// and 2 were already used by cutButter.
        /// </summary>
        void Mix()
        {
            mixTime += mixRate;
            int step = (int)(mixTime / (maxMixTime / maxMixStep)) + 3;

            string chocolatePrefix = "4chocolate_bar_cut/24-29/mix/chocolate";
            string suffix = ".png";

            Debug.Log("step " + step + " in " + maxMixStep);

            if (step == 0)
            {
                var alpha = mixTime / (maxMixTime / maxMixStep);
                for (int i = 0; i < ingredients.transform.childCount; i++)
                {
                    var child = ingredients.transform.GetChild(i).gameObject;

                    if (child.GetComponent<SpriteRenderer>() != null)
                    {
                        child.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1 - alpha);
                    }

                }

                mixture.SetActive(true);
                mixture.GetComponent<SpriteRenderer>().enabled = true;
                mixture.GetComponent<DynamicAsset>().url = chocolatePrefix + gameInstance.chocolate + "_" + (step + 1) + suffix;
                mixture.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha);
            }
            else if (mixTime > maxMixTime)
            {
                // The name string must match this method's name for CancelInvoke to stop the
                // repeat.
                CancelInvoke("Mix");

                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"));
                // Releases the screen lock taken on the box click.
                UIManager.instance.UnlockScreen();

                ShowNextButton();

                SetMenuItem(MenuUI.Ingredient.chocolate500g);

                DisableDragAndCollider(arm);
                ExitScene(arm, Direction.Right);

            }
            else
            {
                Mix(mixture, step + 1, chocolatePrefix + gameInstance.chocolate + "_", suffix);
            }

            // Progress is the fraction of maxMixTime used so far, e.g. 4.0 / 8 = 0.5.
            proccessBar.SetProccess(mixTime / maxMixTime);
        }

        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"), 1f, true);
            ball.GetComponent<RotationAction>().enabled = true;
            // Mix is invoked by name, so renaming the method silently breaks mixing. The 0 delay
            // runs the first tick right away.
            InvokeRepeating("Mix", 0f, mixRate);

            PlayWaterParticles(arm.transform, ball.transform.position);
        }

        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
            ball.GetComponent<RotationAction>().enabled = false;
            // Pauses mixing without resetting mixTime.
            CancelInvoke("Mix");

            StopWaterParticles(arm.transform);
        }

        protected override void OnNextButtonClick()
        {
            GoStep(25);
        }
    }
}

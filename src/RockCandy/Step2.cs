/*
 * Runs the sugar, lemon and water stage of the rock candy recipe as a chain of tweens and input
 * callbacks. Start fills a one-row list with ten sugar choices and slides the belts in. Picking a
 * sugar flies a box to the stove, and tapping the box pours it and brings in the plate and lemon.
 * Dragging the lemon sets it up for tapped drops, and the second drop brings in the tap, whose
 * pour ends with the next button. Most screen locks taken before an animation are released in its
 * completion callback, and the chosen sugar name is handed to the root RockCandy component for
 * later steps.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RockCandy
{
    public class Step2 : StepBase
    {
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;
        public Transform sugarBelt;
        public Transform stoveBelt;
        public GameObject box;
        public GameObject sugarInPot;
        public GameObject plate;
        public GameObject lemon;
        public GameObject lemonInPot;
        public GameObject tap;
        public TextureSwitch tapAnim;
        public GameObject waterInPot;
        /// <summary>
        /// Filled by ShowItems with the ten list entries, indexed 0 to 9 while their names run "1"
        /// to "10"; OnClickItem re-shows all of them before hiding the picked one.
        /// </summary>
        private GameObject[] items;
        /// <summary>
        /// Guards OnStartWater so the pour starts once; nothing here sets it back to false.
        /// </summary>
        private bool _isPlaying = false;
        /// <summary>
        /// Name of the picked entry, "1" to "10", used as the image key in sugar asset paths and
        /// passed on in OnNextStep.
        /// </summary>
        private String sugarName;
        /// <summary>
        /// Counts lemon taps; it drives the pot overlay alpha, and the second tap ends the lemon
        /// stage.
        /// </summary>
        private int lemonDropNumber = 0;

        /// <summary>
        /// The lemon is registered for drag callbacks before the disable calls run; its drag is
        /// enabled later, in SugarBoxAction.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            ShowItems();
            BeltMoveIn();
            AddDragActions(lemon);
            DisableDrags();
            DisableTouches();
        }
        private void ShowItems()
        {
            UIManager.DestroyChildren(itemsParent);

            items = new GameObject[10];
            for (int i = 0; i < 10; i++)
            {
                // Entry i uses image i+1, so the ten entries map to 1.png through 10.png, matching
                // the names set below.
                string iconPath = "2rock_candy_cut/2/"+(i+1) + ".png";
                GameObject item = GameObject.Instantiate(scrollItem.gameObject);
                DynamicAsset asset = item.transform.Find("Box/Icon").GetComponent<DynamicAsset>();
                asset.url = iconPath;
                items[i] = item;

                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsParent);
                // Scale is reset after parenting because SetParent keeps world scale by default,
                // and the parent may be scaled.
                itemTransform.localScale = Vector3.one;
                item.name = (i + 1).ToString();
                item.SetActive(true);

                LockItem(item, ItemType.eRockCandySugarBox, i, typeof(ButtonClickHandle), false);
            }


            GridLayoutGroup grid = itemsParent.GetComponent<GridLayoutGroup>();
            //滚动列表总宽度=（图块宽度 + Spacing） * 总数 + 左右边框
            RectTransform rt = itemsParent.GetComponent<RectTransform>();
            // Example: a cell width of 200, spacing of 20 and padding of 10 on each side give 10 ×
            // 220 + 20 = 2220 wide; the height is one cell, so the list is a single row.
            rt.sizeDelta = new Vector2(10 * (grid.cellSize.x + grid.spacing.x) +
                         grid.padding.left + grid.padding.right, grid.cellSize.y);

            // Pivot and both anchors at (0, 0.5) pin the content to the left middle, so the width
            // set above extends to the right and scrolling starts from the first entry.
            Vector2 pivot;
            pivot.x = 0.0f;
            pivot.y = 0.5f;
            rt.pivot = pivot;
            rt.anchorMin = pivot;
            rt.anchorMax = pivot;
        }
        private void BeltMoveIn()
        {
            // 先找到全屏下左侧隐藏处坐标
            RectTransform rect = sugarBelt.GetComponent<RectTransform>();
            Vector3 hidePos = new Vector3();
            // Converts a screen point one full screen width left of the origin into world space on
            // the belt's plane; only its x is used for the tween.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(-Screen.width, 0f), Camera.main, out hidePos);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Firstly, add 400 gram sugar into the pan.mp3"));

            // Input stays locked for the 3 second belt tween and is released in its completion
            // callback.
            UIManager.instance.LockScreen();
            sugarBelt.DOMove(new Vector3(hidePos.x, sugarBelt.position.y, sugarBelt.position.z),
                3f, false).OnComplete(()=> { itemsParent.GetComponent<GridLayoutGroup>().enabled = false;
                    UIManager.instance.UnlockScreen();
                });

            Vector3 end = stoveBelt.position;
            // The two-argument Vector3 sets z to 0; the stove belt moves 7.68 units left over the
            // same 3 seconds as the sugar belt.
            stoveBelt.DOMove(new Vector3(end.x - 7.68f, end.y), 3f, false);
        }

        /// <summary>
        /// Each pick re-shows the list first, so at most one entry is hidden; the sugar box is then
        /// placed at the picked entry and flown to the stove.
        /// </summary>
        protected override void OnClickItem(GameObject itemObj)
        {
            Debug.Log("Step2::OnClickItem");

            // 所有材料都显示
            foreach (var go in items)
            {
                go.SetActive(true);
            }
            // 然后把当前选项隐藏
            itemObj.SetActive(false);
            sugarName = itemObj.name;

            UIManager.instance.LockScreen();

            // The same six praise clips are listed in Step5.OnDragBegin.
            string[] voAudios = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Fabulous.mp3", "Beautiful.mp3", "Good.mp3" };
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voAudios));

            // Names come from ShowItems as "1" to "10", so this parses; the value is only logged.
            int idx = int.Parse((itemObj.name));
            Debug.Log("color index: " + idx);

            box.SetActive(true);
            // The box starts at the picked entry and shows the same image; for example, the name
            // "4" loads 2rock_candy_cut/2/4.png.
            box.transform.position = itemObj.transform.position;
            box.transform.Find("Icon").GetComponent<DynamicAsset>().url = "2rock_candy_cut/2/"+sugarName+".png";

            // Touch is off while the box flies to (0.5, 0.5, 0) for 1 second, so it cannot be
            // tapped mid-flight; the callback turns touch back on and points the finger at the
            // box's resting place.
            DisableTouchAndCollider(box);

            box.transform.DOMove(new Vector3(0.5f, 0.5f, 0f), 1f, false).OnComplete(() =>
            {
                //已经选择糖了之后方瓶子
                EnableTouchAndCollider(box);
                UIManager.instance.UnlockScreen();
                FingerScript.doUpdownFinger(finger.transform, box.transform.position);
            });
        }

        private void Update()
        {
        }

        private void OnUnlock(GameObject go)
        {
        }

        /// <summary>
        /// Called from OnClickSingle after the second lemon drop; the tap becomes draggable only
        /// once its 1 second slide to x = 0 has finished.
        /// </summary>
        public void OnEndLemonDrop()
        {
            // 添加水动画
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Now, add 400 milliliter water.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            tap.transform.DOMoveX(0f, 1f, false).OnComplete(() =>
            {
                EnableDragAndCollider(tap);
            });
        }

        /// <summary>
        /// The first call disables the tap and sets _isPlaying; every later call returns at once,
        /// so the pour and its callbacks run a single time.
        /// </summary>
        public void OnStartWater()
        {
            if (!_isPlaying)
            {
                DisableDragAndCollider(tap);
                _isPlaying = true;
            }
            else
            {
                return;
            }
            // Order of the chain: the tap rises to (0, 4, 0) in 0.5 s, then the tap animation
            // plays while the water fades in over 2 s, then everything stops and the next button
            // appears.
            tap.transform.DOMove(new Vector3(0f, 4f, 0f), 0.5f, false).OnComplete(() =>
            {
                tapAnim.gameObject.SetActive(true);
                tapAnim.Play();
                // The water sprite is tweened to opaque white over 2 seconds, and the tap
                // animation runs for exactly that span.
                waterInPot.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 2f).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
                    tapAnim.Stop();
                    tapAnim.gameObject.SetActive(false);
                    DisableTouchAndCollider(tap);
                    ExitScene(tap, Direction.Right);
                    SetMenuItem(MenuUI.Ingredient.water400ml);
                    // 去第三步
                    ShowNextButton();
                });

            });
            
        }

        /// <summary>
        /// Dispatches taps by GameObject name, so the scene objects must be named exactly "box" and
        /// "lemon"; any other name is ignored.
        /// </summary>
        public void OnClickSingle(GameObject go)
        {
            Debug.Log("OnClickSingle: " + go.name);
            switch (go.name)
            {
                case "box":
                    FingerScript.HideFinger(finger);
                    // The pour and the belt clear-out start in the same frame.
                    SugarBoxAction(go);
                    SugarBoxesAction();
                    UIManager.instance.LockScreen();
                    break;
                case "lemon":
                    FingerScript.HideFinger(finger);
                    lemonDropNumber++;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Water drop.mp3"));
                    // A fresh copy of the hidden drop child is flown to the pot on each tap, and
                    // the template stays in place for the next one.
                    GameObject dropTemplate = lemon.transform.Find("drop").gameObject;
                    GameObject drop = GameObject.Instantiate(dropTemplate);
                    drop.GetComponent<SpriteRenderer>().enabled = true;
                    drop.transform.position = dropTemplate.transform.position;
                    drop.transform.DOMove(lemonInPot.transform.position, 1f, false).OnComplete(() =>
                    {
                        lemonInPot.GetComponent<SpriteRenderer>().enabled = true;
                        // The alpha reads lemonDropNumber when the 1 second flight ends, not at
                        // the tap: one drop gives 0.5 and two give 1.0, and two quick taps make
                        // both callbacks set 1.0.
                        lemonInPot.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f * lemonDropNumber);
                        GameObject.Destroy(drop);
                    });
                    // Using >= ends the stage on the second tap, while the drop from that tap is
                    // still in flight.
                    if (lemonDropNumber >= 2)
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Yummy.mp3"));
                        SetMenuItem(MenuUI.Ingredient.lemon2drops);
                        DisableTouchAndCollider(lemon);
                        ExitScene(lemon, Direction.Right);
                        OnEndLemonDrop();
                        UIManager.instance.UnlockScreen();
                        //停止添加柠檬
                        //倒入水
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Picking up the lemon hides the hint finger and switches the lemon to another image path.
        /// </summary>
        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "lemon":
                    FingerScript.HideFinger(finger);
                    drag.gameObject.GetComponent<DynamicAsset>().url = "1candy_ring_cut/2/lemon.png";
                    break;
            }
        }
        protected override void OnEndDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "lemon":
                    // Wherever it is released, the lemon snaps to (0, 0.5, 0) over 0.5 s while
                    // input is locked, then the finger hints at a tap on it.
                    UIManager.instance.LockScreen();
                    drag.gameObject.transform.DOMove(new Vector3(0f, 0.5f, 0f), 0.5f, false).OnComplete(() =>
                    {
                        UIManager.instance.UnlockScreen();
                        FingerScript.doUpdownFinger(finger.transform, drag.gameObject.transform.position);
                    });

                    drag.gameObject.transform.parent = transform;
                    this.ExitScene(plate, Direction.Right);

                    // Dragging ends here and touch is enabled, leaving the lemon ready for the
                    // taps that add drops.
                    DisableDragAndCollider(drag.gameObject);
                    EnableTouchAndCollider(drag.gameObject);



                    break;
            }
        }

        private void SugarBoxesAction()
        {
            GameObject itembox = sugarBelt.Find("ItemBox").gameObject;
            // The box is pushed 3072 to the right of where it stands, off the screen.
            itembox.transform.DOLocalMoveX(itembox.transform.localPosition.x + 3072, 1);
        }

        /// <summary>
        /// Tilts the tapped box 90 degrees over 0.5 s; only after the tilt does the sugar appear in
        /// the pot, the box reset and exit, and the plate slide in.
        /// </summary>
        private void SugarBoxAction(GameObject go)
        {
            Sequence seq = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pour cereal.mp3"), 1, 1);
            seq.Append(go.transform.DORotate(new Vector3(0, 0, 90), 0.5f));
            seq.AppendCallback(() =>
            {

                sugarInPot.GetComponent<SpriteRenderer>().enabled = true;
                // The pot image matches the pick; for example, sugarName "4" loads inpot4.png.
                sugarInPot.GetComponent<DynamicAsset>().url="2rock_candy_cut/2/inpot"+sugarName+".png";
                // Rotation is reset before ExitScene, so the box leaves upright.
                go.transform.rotation = Quaternion.Euler(Vector3.zero);
                SetMenuItem(MenuUI.Ingredient.sugar400g);

                this.ExitScene(go, Direction.Right);

                Vector3 oriPos = plate.transform.position;
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good.mp3"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                // The plate slides to x = 0, keeping its y, with z set to 0; the lemon becomes
                // draggable and the finger points at that same spot only when the plate arrives.
                plate.transform.DOMove(new Vector3(0f, oriPos.y, 0f), enterTime, false).OnComplete(() =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Then, let's add 2 drops of lemon.mp3"));

                    EnableDragAndCollider(lemon);
                    FingerScript.doUpdownFinger(finger.transform, new Vector3(0, oriPos.y, 0));
                });
            });

        }

        /// <summary>
        /// Hands the pick to the root RockCandy component, where Step4 and Step6 read sugarName for
        /// their asset paths.
        /// </summary>
        private void OnNextStep()
        {
            transform.root.GetComponent<RockCandy>().sugarName = sugarName;
        }
        /// <summary>
        /// The name must be stored before GoStep(3) switches steps.
        /// </summary>
        protected override void OnNextButtonClick()
        {
            OnNextStep();
            GoStep(3);
        }
    }
}

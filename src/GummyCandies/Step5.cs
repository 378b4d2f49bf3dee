/*
 * Lets the player pick one of three jello flavours and pour it into the pot. Start builds the
 * three flavour items and then schedules the belt tween. Clicking an item stores the flavour's
 * zero-based index in gameInstance.jello, and later steps build their image paths from that value.
 * The box then flies from the clicked item to a fixed point. Tapping the box tilts it, shows the
 * matching jello in the pot and reveals the next button. The screen stays locked during each of
 * these animations and is unlocked from tween callbacks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GummyCandies
{
    public class Step5 : StepBaseGummyCandies
    {
        #region parameters
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;
        public Transform sugarBelt;
        public Transform stoveBelt;
        public GameObject box;
        public GameObject sugarInPot;
        private int lemonDropNumber;

        #endregion
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            Init();
            // The items are built at once, and the belt tween is handed to ScheduleManager so it
            // runs after them.
            ShowItems();
            ScheduleManager.Schedule(() =>
            {
                BeltMoveIn();
            }
            , 0.1f, false, 1f);
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void ShowItems()
        {
            UIManager.DestroyChildren(itemsParent);
            for (int i = 0; i < 3; i++)
            {
                string filePath = "3gummy_candies_cut/4/jello" + i + ".png";
                GameObject item = Instantiate(scrollItem.gameObject);
                DynamicAsset dynamicAsset = item.transform.Find("Box/Icon").GetComponent<DynamicAsset>();
                dynamicAsset.url = filePath;
                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsParent);
                itemTransform.localScale = Vector3.one;
                // Names are one-based ("1" to "3"). OnClickItem subtracts one to get back the
                // image index, so item "2" selects jello1.png.
                item.name = (i + 1).ToString();
                item.SetActive(true);
                LockItem(item, ItemType.eGummyCandiesJello, i, typeof(ButtonClickHandle)
                        , false);
     
            }
            // The column count of 3 matches the three items built in the loop.
            SetGridRect(itemsParent.gameObject, 3);
        }
       
        private void BeltMoveIn()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Now, add 200 gram jello.mp3"));
            RectTransform rectTransform = sugarBelt.GetComponent<RectTransform>();
            Vector3 targetPos = new Vector3();
            // Projects a screen point one full screen width left of the left edge onto the belt's
            // plane. Only its x is used, so the belt slides sideways over 3 seconds and keeps its
            // height and depth.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform
                , new Vector2(-Screen.width, 0), Camera.main, out targetPos);
            sugarBelt.DOMove(new Vector3(targetPos.x, sugarBelt.position.y
                , sugarBelt.position.z), 3);
        }
        #region Touch Event
        protected override void OnClickItem(GameObject itemObj)
        {
            Debug.Log("Step2::OnClickItem");
            // Stored as a zero-based string, for example "1" for the item named "2". Steps 6 and 8
            // append it to file names.
            gameInstance.jello = (int.Parse(itemObj.name) - 1).ToString();

            UIManager.instance.LockScreen();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Drag corn.mp3"));
            string[] pAudioName = new string[] {"Great choice.mp3","Great.mp3", "Nice.mp3",
                "Fabulous.mp3", "Yummy.mp3",
            "Good.mp3"};
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(pAudioName));
            // This is the one-based name, not the index stored above, and it is only logged.
            int colorIndex = int.Parse(itemObj.name);
            Debug.Log("color index: " + colorIndex);
            box.SetActive(true);
            // The box starts exactly over the clicked item, then tweens to world point (0.5, 0.5)
            // over one second.
            box.transform.position = itemObj.transform.position;
            box.transform.Find("Icon").GetComponent<DynamicAsset>().url = "3gummy_candies_cut/4/jello" + gameInstance.jello+".png";
            // Touch stays off while the box is in flight, so it cannot be tapped mid-move. The
            // completion callback turns it back on.
            DisableTouchAndCollider(box);

            box.transform.DOMove(new Vector3(0.5f, 0.5f, 0), 1).OnComplete(() =>
            {
                EnableTouchAndCollider(box);
                UIManager.instance.UnlockScreen();
                FingerScript.doUpdownFinger(finger.transform, box.transform.position);


            });
        }

        void OnUnlock(GameObject go)
        {

        }
        #endregion

        #region experiment detail

        public void OnClickSingle(GameObject go)
        {
            Debug.Log("OnClickSingle: " + go.name);
            // Dispatches on the tapped object's name. Only the object named "box" starts the pour,
            // and any other name is ignored.
            switch (go.name)
            {
                case "box":
                    FingerScript.HideFinger(finger);
                    SugarBoxAction(go);
                    SugarBoxesAction();
                    UIManager.instance.LockScreen();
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

        private void SugarBoxesAction()
        {
            GameObject itemBox = sugarBelt.Find("ItemBox").gameObject;
            // Slides the box 1536 to the right of where it stands, off the screen.
            itemBox.transform.DOLocalMoveX(itemBox.transform.localPosition.x + 1536, 1);
        }

        private void SugarBoxAction(GameObject go)
        {
            Sequence sequence = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shake sprinkles.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Nice.mp3"));
            // Tilts the box 90 degrees about z in half a second. The callback below runs only
            // after the tilt ends.
            sequence.Append(go.transform.DORotate(new Vector3(0, 0, 90), 0.5f));
            sequence.AppendCallback(() =>
           {
               AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pour cereal.mp3"));
               sugarInPot.GetComponent<SpriteRenderer>().enabled = true;
               // The "_1" variant of the chosen flavour image is used, which is the same path that
               // Step6 loads for its jello sprite.
               sugarInPot.GetComponent<DynamicAsset>().url =
                   "3gummy_candies_cut/4/jello" + gameInstance.jello + "_1.png";



               // The rotation is reset before ExitScene, so the box leaves upright.
               go.transform.rotation = Quaternion.Euler(Vector3.zero);
               ExitScene(go, StepBase.Direction.Right);


               SetMenuItem(MenuUI.Ingredient.jello200g);
               ShowNextButton();
               UIManager.instance.UnlockScreen();
           }

           );
        }
        #endregion



        protected override void OnNextButtonClick()
        {
            // Leads to the mixing step.
            GoStep(6);
        }
    }

}

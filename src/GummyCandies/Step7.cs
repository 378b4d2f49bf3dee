/*
 * Offers four candy molds in a scroll list and records the player's choice. Comeout initialises
 * the step, builds the items after 0.5 seconds and, after one second, plays the voice line and
 * scrolls the list. A click counts only if the item is fully visible horizontally in the scroll
 * view and CheckRights allows its index. A valid click stores the index in gameInstance.moldName
 * for Step8 and shows the next button. Otherwise the next button is hidden and the item's
 * checkmark is cleared.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GummyCandies
{
    public class Step7 : StepBaseGummyCandies
    {
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;
        private string sortName;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
        }
        protected override void Comeout()
        {
            base.Comeout();
            Init();
            ScheduleManager.Schedule(
                () =>
                {
                    ShowItems("mold");
                },
                0.5f
            );
            ScheduleManager.Schedule(
                () =>
                {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("The candy molds are soooooo cute.mp3"));
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                    ScrollItems();
                },
                1
            );

        }
        protected override void ResetOriData(GameObject go)
        {
            base.ResetOriData(go);

        }
        // Update is called once per frame
        void Update()
        {



        }

        void ScrollItems()
        {
            ScheduleManager.Schedule(
               () =>
               {
                   // Scrolls the item list to its left end over 1.5 seconds.
                   ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(),
                  itemsParent.GetComponent<RectTransform>(), 1.5f);
               },
                0
           );
        }

        void ShowItems(string pSortName)
        {
            sortName = "cup";
            Debug.Log("sortName: " + sortName);
            UIManager.DestroyChildren(itemsParent);

            // These three counters all rise together, so each always equals the loop index i.
            int visibleIndex = 0;
            int unlockCount = 0;
            int itemCount = 0;
            for (int i = 0; i < 4; i++)
            {
                string filePath = "3gummy_candies_cut/6/modle";

                // Mold images are modle0 to modle3.
                filePath = filePath + i + ".png";
                Debug.Log("filePath: " + filePath);
                GameObject item = Instantiate(scrollItem.gameObject);
                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsParent);
                itemTransform.localScale = Vector3.one;
                // Unlike Step5, names here are zero-based ("0" to "3"), and OnClickItem uses them
                // directly as the index.
                item.name = unlockCount.ToString();
                item.SetActive(true);
                DynamicAsset dynamicAsset = item.transform.Find("Icon").GetComponent<DynamicAsset>();
                dynamicAsset.url = filePath;
                dynamicAsset.LoadSprite();

                // An existing click handler on the template copy is reused. Otherwise one is
                // added.
                ScrollRectItemClickHandle scrollRectItemClickHandle = item.transform.GetComponent<ScrollRectItemClickHandle>();
                if (scrollRectItemClickHandle == null)
                {
                    scrollRectItemClickHandle = item.AddComponent<ScrollRectItemClickHandle>();
                }
                // The shop canvas is looked up by its scene path for every item built.
                scrollRectItemClickHandle.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
                scrollRectItemClickHandle.OnClick = OnClickItem;
                scrollRectItemClickHandle.OnUnlock = OnUnlock;
                // The lock index given here is the same index that OnClickItem later passes to
                // CheckRights.
                scrollRectItemClickHandle.InitLock(ItemType.eGummyCandiesShape, itemCount, true, LockType.eVideoLock);


                visibleIndex++;
                unlockCount++;
                itemCount++;
            }

            // The column count of 4 matches the loop.
            SetGridRect(itemsParent.gameObject, 4);
        }


        /// <summary>
        /// Unity's GetWorldCorners fills index 0 with the bottom-left corner and index 2 with the
        /// top-right. Only the x values are compared, with 5 units of slack on each side. For
        /// example, a viewport spanning -10 to 10 accepts an item spanning -14.9 to 14.9.
        /// </summary>
        bool FullVisible(Transform subRect, Transform rect)
        {
            bool isFullVisible = false;
            Vector3[] fourCornersArraySub = new Vector3[4];
            Vector3[] fourCornersArray = new Vector3[4];
            subRect.GetComponent<RectTransform>().GetWorldCorners(fourCornersArraySub);
            rect.GetComponent<RectTransform>().GetWorldCorners(fourCornersArray);
            if (fourCornersArraySub[0].x > fourCornersArray[0].x - 5f
                && fourCornersArraySub[2].x < fourCornersArray[2].x + 5f)
            {
                isFullVisible = true;
            }
            return isFullVisible;
        }
        #region UI Event
        void OnUnlock(GameObject go)
        {
        }
        protected override void OnClickItem(GameObject clickedItem)
        {
            int index = int.Parse(clickedItem.name);
            int rightIndex = index;
            if (FullVisible(clickedItem.transform, scrollRect) 
                && IapManagerBase.instance.CheckRights(ItemType.eGummyCandiesShape, rightIndex))
            {
                // Stored as "0" to "3". Step8 parses it to pick image names and a row of moldPos.
                gameInstance.moldName = clickedItem.name;
                ShowNextButton();
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Slushy cup.mp3"));
                string[] pAudioName = new string[] {"Great choice.mp3","Sweet.mp3", "Nice.mp3",
                "Fabulous.mp3", "Good.mp3"};
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(pAudioName));
                // Marks the chosen item.
                clickedItem.transform.Find("Background/Checkmark").gameObject.SetActive(true);
            }
            else
            {
                HideNextButton();
                clickedItem.transform.Find("Background/Checkmark").gameObject.SetActive(false);
                ScrollRectItemClickHandle scrollRectItemClickHandle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
                scrollRectItemClickHandle.clicked = true;
            }

        }

        #endregion

        protected override void OnNextButtonClick()
        {
            GoStep(8);
        }

    }

}

/*
 * Lets the player pick one of five ring shapes from a horizontal scroll list. After the step comes
 * out, the list is rebuilt half a second later and scrolled left after a full second. Each item's
 * name holds its index, which a click turns back into a number. The choice is accepted only if the
 * item lies fully inside the scroll view horizontally and the rights check passes for that index.
 * An accepted choice is stored on the parent CandyRing as a one-based shape name for the following
 * step, and the next button appears.
 */
using UnityEngine;

namespace CandyRing
{
    public class Step4 : StepBase
    {
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;
        string sortName;


        protected override void Start()
        {
            base.Start();


        }

        protected override void Comeout()
        {
            base.Comeout();

            // Both delays count from Comeout, so scrolling starts about half a second after the
            // items are built.
            ScheduleManager.Schedule(() =>
            {
                ShowItems("mold");
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3", true), 1.0f);

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Now, choose your favorite ring shape.mp3", true), 1.0f);

            }, 0.5f);

            ScheduleManager.Schedule(() =>
           {
               ScrollItems();
           }, 1f);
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
            ScheduleManager.Schedule(() =>
           {
               // Scrolls the items container against the scroll view over 1.5 s, run through the
               // scheduler with zero delay.
               ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(),
                   itemsParent.GetComponent<RectTransform>(), 1.5f);
           }, 0f);
        }

        private void ShowItems(string pSortName)
        {
            sortName = "cup";
            Debug.Log("sortName: " + sortName);

            UIManager.DestroyChildren(itemsParent);
            int index = 0;
            int lockIndex = 0;
            // Five entries named 0 to 4 show icons 1.png to 5.png; the name is the only link from
            // a clicked item back to its index.
            for (int i = 0; i < 5; i++)
            {
                string filePath = "1candy_ring_cut/4/";
                filePath += (i + 1) + ".png";
                Debug.Log("filePath: " + filePath);
                GameObject go = GameObject.Instantiate(scrollItem.gameObject);

                Transform tf = go.transform;
                tf.SetParent(itemsParent);
                tf.localScale = Vector3.one;
                go.name = (index).ToString();
                go.SetActive(true);

                DynamicAsset dynamicAsset = go.transform.Find("Icon").GetComponent<DynamicAsset>();

                dynamicAsset.url = filePath;
                dynamicAsset.LoadSprite();

                ScrollRectItemClickHandle srch = go.transform.GetComponent<ScrollRectItemClickHandle>();
                if (srch == null)
                {
                    srch = go.AddComponent<ScrollRectItemClickHandle>();
                }

                // Canvas/ShopCanvas must exist in the scene when the items are built.
                srch.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;

                srch.OnClick = OnClickItem;
                srch.OnUnlock = OnUnlock;
                // The lock index equals the item index, matching the rights check in OnClickItem;
                // every shape uses the video lock type.
                srch.InitLock(ItemType.eCandyRingShape, lockIndex, true, LockType.eVideoLock);

                index++;
                lockIndex++;
            }
            SetGridRect(itemsParent.gameObject, 5);
        }

        /// <summary>
        /// Compares only the x of the world corners (corner 0 bottom-left, corner 2 top-right) with
        /// a 5-unit margin: a left edge at 3 against a view edge at 6 still passes, since 3 &gt; 1.
        /// </summary>
        private bool FullVisible(Transform subRect, Transform rect)
        {
            bool ret = false;
            Vector3[] subRectCorners = new Vector3[4];
            subRect.GetComponent<RectTransform>().GetWorldCorners(subRectCorners);

            Vector3[] rectCorners = new Vector3[4];
            rect.GetComponent<RectTransform>().GetWorldCorners(rectCorners);

            if ((subRectCorners[0].x > rectCorners[0].x - 5) && (subRectCorners[2].x < rectCorners[2].x + 5))
            {
                ret = true;
            }

            return ret;
        }



        private void OnUnlock(GameObject go)
        {
        }

        protected override void OnClickItem(GameObject clickedItem)
        {
            // Names hold 0 to 4; int.Parse throws on any other name.
            int index = int.Parse(clickedItem.name);

            int lockIndex = index;
            if (FullVisible(clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights(ItemType.eCandyRingShape, lockIndex))
            {
                // Stored one-based, so item 0 becomes "1"; Step5 reads it for the bowl image, the
                // mold materials and the maskRect row.
                GetComponentInParent<CandyRing>().iceMoldName = "" + (index + 1);
                ShowNextButton();

                // 播放 按钮点击声
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3", true), 1.0f);

                string[] soundName = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Fabulous.mp3", "Beautiful.mp3", "Good.mp3" };
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(soundName, true), 1.0f);

                clickedItem.transform.Find("Background/Checkmark").gameObject.SetActive(true);
            }
            else
            {
                // A rejected click hides the next button and clears the checkmark, so an earlier
                // valid choice no longer lets the player advance.
                HideNextButton();
                clickedItem.transform.Find("Background/Checkmark").gameObject.SetActive(false);
                clickedItem.GetComponent<ScrollRectItemClickHandle>().clicked = true;
            }
        }

        private string GetIconSprite(int index)
        {
            // Indices of 10 and above give null; otherwise the path follows the ShowItems pattern,
            // e.g. index 2 gives 1candy_ring_cut/4/3.png.
            if (index >= 10) return null;
            string filePath = "1candy_ring_cut/4/";
            filePath += (index + 1) + ".png";

            Debug.Log("filePath: " + filePath);

            if (string.IsNullOrEmpty(filePath)) return null;
            return filePath;
        }

        protected override void OnNextButtonClick()
        {
            GoStep(5);
        }
    }
}

/*
 * Lets the player pick one of eight ring decorations and drop one into each of the four cavities
 * filled in the previous step. Start lists the items, schedules the belts to slide in, and
 * rebuilds the bowl and cavity look with the same paths and Step5.maskRect rows. Clicking an item
 * hides its icon, flies a ring from it to a fixed point and makes that ring draggable. When the
 * ring's collider reports a cavity, OnRingInsert shows the ring there, records the choice in
 * gameInstance.ringName and shuts that cavity's collider. Once every cavity's ring sprite is
 * enabled, the pedestal menu item is set and the next button appears.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CandyRing
{
    public class Step6 : StepBaseCandyRing
    {
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;
        public Transform sugarBelt;
        public Transform stoveBelt;

        public GameObject ring;
        public GameObject bowl;
        public GameObject[] waterInBowl;
        /// <summary>
        /// Ring sprites, one per cavity in the same order as waterInBowl; an enabled SpriteRenderer
        /// marks a cavity as done.
        /// </summary>
        public GameObject[] rings;

        /// <summary>
        /// Name of the last clicked item, "1" to "8"; it picks both the flying ring image and the
        /// image placed in the cavity.
        /// </summary>
        string ringName;

        protected override void Start()
        {
            base.Start();
            Init();
            ShowItems();

            ScheduleManager.Schedule(() =>
           {
               BeltMoveIn();
           }, 0.1f);

            AddDragActions(ring);

            // 模拟第五个界面
            bowl.GetComponent<DynamicAsset>().url = "1candy_ring_cut/5/" + gameInstance.iceMoldName + ".png";

            string waterPath = "1candy_ring_cut/5/colour" + gameInstance.sugarName + ".png";
            for (int i = 0; i < waterInBowl.Length; i++)
            {
                waterInBowl[i].GetComponent<DynamicAsset>().url = waterPath;
                Material mat = Resources.Load<Material>("image/1candy_ring_cut/5/mold" + gameInstance.iceMoldName + "_" + (i + 1));
                waterInBowl[i].GetComponent<SpriteRenderer>().material = mat;
                waterInBowl[i].GetComponent<SpriteMask>().maskMaterials[0] = mat;
                waterInBowl[i].GetComponent<SpriteMask>().maskSize = Step5.maskRect[int.Parse(gameInstance.iceMoldName) - 1, i];
            }
        }


        // Update is called once per frame
        void Update()
        {

        }

        void ShowItems()
        {
            UIManager.DestroyChildren(itemsParent);

            // Items are named 1 to 8, unlike the zero-based names in Step4, so the name serves
            // directly as the image number; the lock index stays zero-based.
            for (int i = 0; i < 8; i++)
            {
                string path = "1candy_ring_cut/6/" + (i + 1) + ".png";
                GameObject go = GameObject.Instantiate(scrollItem.gameObject);

                DynamicAsset dynamicAsset = go.transform.Find("Box/Icon").GetComponent<DynamicAsset>();

                dynamicAsset.url = path;

                Transform tf = go.transform;
                tf.SetParent(itemsParent);
                tf.localScale = Vector3.one;
                go.name = (i + 1).ToString();
                go.SetActive(true);
                LockItem(go, ItemType.eCandyRingRing, i, typeof(ButtonClickHandle), true);
            }
            SetGridRect(itemsParent.gameObject, 8);
        }

        void BeltMoveIn()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3", true));

            Vector3 targetPos = new Vector3();
            // Converts the screen point one screen width left of the left edge into a world point
            // on the belt's plane; the belt then slides there in 3 s, keeping its y and z.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
            sugarBelt.GetComponent<RectTransform>(), new Vector2(-Screen.width, 0),
            Camera.main, out targetPos);
            sugarBelt.DOMove(new Vector3(targetPos.x, sugarBelt.position.y, sugarBelt.position.z), 3f);

            Vector3 pos = stoveBelt.position;
            // The two-argument Vector3 sets z to 0; the stove belt moves 7.68 units left over 3 s.
            stoveBelt.DOMove(new Vector3(pos.x - 7.68f, pos.y), 3f);
        }

        void ShowItem(Transform item, bool show = true)
        {
            // Hides or shows only the icon image, so the item keeps its place in the list.
            item.Find("Box/Icon").GetComponent<Image>().enabled = show;
        }

        void ResetItems()
        {
            foreach (Transform item in itemsParent)
            {
                ShowItem(item);
            }
        }

        protected override void OnClickItem(GameObject itemObj)
        {
            Debug.Log("Step2::OnClickItem");
            // All icons are shown first, so only the current pick is hidden; clicking 3 after 5
            // brings 5 back.
            ResetItems();
            ShowItem(itemObj.transform, false);
            ring.transform.rotation = Quaternion.Euler(Vector3.zero);

            ringName = (itemObj.name);

            // Input stays locked while the ring flies to (0.5, 0.5, 0) over 1 s. The tween's
            // completion unlocks it, enables dragging and starts a finger hint moving one unit
            // down over 1.4 s.
            UIManager.instance.LockScreen();
            ring.transform.Find("Icon").gameObject.SetActive(true);

            string[] soundName = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Kids Laughing 3.mp3",
                            "Kids Laughing 2.mp3", "Wow! You are so talented.mp3", "Well done.mp3", "Fabulous.mp3", "Good.mp3"};
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(soundName, true));

            int ringIndex = int.Parse(itemObj.name);
            Debug.Log("color index: " + ringIndex);
            ring.SetActive(true);
            ring.transform.position = itemObj.transform.position;
            ring.transform.Find("Icon").GetComponent<DynamicAsset>().url = "1candy_ring_cut/6/" + ringName + ".png";
            // Touch is off so the flying ring cannot be grabbed before it lands.
            DisableTouchAndCollider(ring);
            ring.transform.DOMove(new Vector3(0.5f, 0.5f, 0f), 1f)
                .OnComplete(() =>
                {
                    EnableDragAndCollider(ring);
                    UIManager.instance.UnlockScreen();
                    FingerScript.doMoveFinger(finger.transform, ring.transform.position, ring.transform.position + new Vector3(0, -1, 0), 1.4f);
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
                case "ring":
                    break;
                default:
                    break;
            }
        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "ring":
                    // The ring turns upside down, 180 degrees on z, when grabbed; OnClickItem sets
                    // it back to zero for the next ring.
                    drag.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                    FingerScript.HideFinger(finger);
                    break;
                default:
                    break;
            }
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "ring":
                    break;
                default:
                    break;
            }
        }

        void RingsAction()
        {
            GameObject itemTop = sugarBelt.Find("Itemring").gameObject;
            itemTop.transform.DOLocalMoveX(itemTop.transform.position.x + 1536, 1f);
        }

        void RingAction(GameObject go)
        {
            // Turns the object to 90 degrees over 0.5 s, then snaps its rotation back to zero and
            // sends it off to the right.
            Sequence seq = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shake sprinkles.mp3", true), 1f, 1f);
            seq
            .Append(go.transform.DORotate(new Vector3(0f, 0f, 90f), 0.5f))
            .AppendCallback(() =>
                {
                    go.transform.rotation = Quaternion.Euler(Vector3.zero);
                    ExitScene(go, Direction.Right);
                });
        }

        void InsertRing(GameObject cellRing)
        {
            // Shows the ring_down image of the current choice in the cavity; the enabled renderer
            // is what RingInserted checks.
            cellRing.transform.GetComponent<DynamicAsset>().url = "1candy_ring_cut/6/ring_down/" + ringName + ".png";
            cellRing.transform.GetComponent<SpriteRenderer>().enabled = true;
            // GetComponentInParent also checks the object itself; turning this collider off stops
            // the cavity from taking a second ring.
            cellRing.GetComponentInParent<BoxCollider2D>().enabled = false;
            UIManager.instance.UnlockScreen();
        }

        bool RingInserted(GameObject cellRing)
        {
            return (cellRing.transform.GetComponent<SpriteRenderer>().enabled);
        }

        bool AllRingInserted()
        {
            // ANDs every cavity; an empty rings array counts as all done.
            bool ret = true;
            for (int i = 0; i < rings.Length; i++)
            {
                ret = ret && RingInserted(rings[i]);
            }

            return ret;
        }

        public void OnRingInsert(GameObject ring)
        {
            // The dragged ring is hidden and locked whichever cavity was hit, so each further ring
            // needs a new click on the list.
            ring.transform.Find("Icon").gameObject.SetActive(false);
            DisableDragAndCollider(ring);
            // WaterInBowlN maps to rings[N-1] and gameInstance.ringName[N-1]; other names record
            // nothing.
            switch (ring.GetComponentInChildren<ColliderEvent>().colliderTarget.name)
            {
                case "WaterInBowl1":
                    InsertRing(rings[0]);
                    gameInstance.ringName[0] = ringName;
                    break;
                case "WaterInBowl2":
                    InsertRing(rings[1]);
                    gameInstance.ringName[1] = ringName;
                    break;
                case "WaterInBowl3":
                    InsertRing(rings[2]);
                    gameInstance.ringName[2] = ringName;
                    break;
                case "WaterInBowl4":
                    InsertRing(rings[3]);
                    gameInstance.ringName[3] = ringName;
                    break;
                default:
                    break;
            }

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3", true));

            // Brings the picked item's icon back into the list so it can be chosen again.
            ResetItems();

            if (AllRingInserted())
            {
                string[] soundName = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Kids Laughing 3.mp3",
                            "Kids Laughing 2.mp3", "Wow! You are so talented.mp3", "Well done.mp3", "Fabulous.mp3", "Good.mp3"};
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(soundName, true));

                SetMenuItem(MenuUI.Ingredient.pedestalx4);
                ShowNextButton();
            }
        }

        protected override void OnNextButtonClick()
        {
            GoStep(7);
        }

    }
}

/*
 * Runs the candy-scooping step: ten coating items are built from a template, the sugar belt slides
 * off screen, and the shovel slides in. The player drags the shovel through an item to fill it,
 * then over the box to pour. The drag begin and end hooks switch the shovel's ColliderEvent on and
 * off, so hits reach OnShovelCollide only while a drag is active. Each pour drops a clone of the
 * shovel's candy sprite into the box as a physics body and shows the next button. The itemName
 * field passes the last touched item to UnLock, which clears that item's lock after a purchase or
 * a rewarded video.
 */
using UnityEngine;
using UnityEngine.Events;
using DG;
using DG.Tweening;

namespace GummyCandies
{
    public class Step12 : StepBaseGummyCandies
    {
        public Transform scrollRect;
        public Transform scrollItem;
        public Transform itemsParent;

        public Transform sugarBelt;
        public Transform stoveBelt;
        public GameObject box;
        public GameObject sugarInPot;
        public GameObject shovel;
        public GameObject candiesInShovel;
        public Transform pourOutPos;
        public GameObject[] candies;
		public GameObject shopCanvas;
        /// <summary>
        /// Set while a pour animation runs, so that repeated drag callbacks start only one pour; it
        /// is cleared once the shovel has rotated back.
        /// </summary>
        private bool pouring;
        /// <summary>
        /// Name of the item the shovel last touched, such as "3"; UnLock reads it to find the item
        /// and its rights index.
        /// </summary>
        private string itemName;


        protected override void Start()
        {
            base.Start();
            Init();

            for (int i = 0; i < candies.Length; i++)
			{
                // Every candy sprite gets the same image path, built from the mold and jello
                // values kept on gameInstance.
                candies[i].GetComponent<DynamicAsset>().url = "3gummy_candies_cut/10/gummy_candies" + gameInstance.moldName + "_" + gameInstance.jello + ".png";

			}

			ShowItems();

			ScheduleManager.Schedule(() => { BeltMoveIn(); }, 0.1f, false, 1);

			AddDragActions(shovel);
		}

		

		void OnDisable()
        {

        }

        void Update()
        {
		}

		void ShowItems()
        {
            UIManager.DestroyChildren(itemsParent);
            // Items are named "1" to "10" and get icons 1.png to 10.png, but LockItem receives the
            // zero-based index i. OnShovelCollide and UnLock subtract one from the parsed name to
            // match it, so item "3" maps to index 2.
            int itemAmount = 10;
            for (int i = 0; i < itemAmount; i++)
            {
                string url = "3gummy_candies_cut/11/" + (i + 1) + ".png";
                GameObject item = GameObject.Instantiate(scrollItem.gameObject);
                DynamicAsset icon = item.transform.Find("Box/Icon").GetComponent<DynamicAsset>();
                icon.url = url;
                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsParent);
                itemTransform.localScale = Vector3.one;
                item.name = (i + 1).ToString();
                item.SetActive(true);
                LockItem(item, ItemType.eGummyCandies, i, typeof(ButtonClickHandle), false);
            }
            SetGridRect(itemsParent.gameObject, itemAmount);
        }

		void EnableShovel()
        {
            // The ColliderEvent on the shovel's child reports the hits that reach OnShovelCollide;
            // it is on only between drag begin and drag end.
            shovel.transform.Find("collider").GetComponent<ColliderEvent>().enabled = true;

        }

        void DisableShovel()
        {
			shovel.transform.Find("collider").GetComponent<ColliderEvent>().enabled = false;
		}

        void BeltMoveIn()
        {
			RectTransform sugarBeltRect = sugarBelt.GetComponent<RectTransform>();
		    Vector3 targetPos = new Vector3();
			// Projects the screen point one screen width left of the origin onto the belt's plane,
			// which gives a world x beyond the left edge; only that x is used for the slide.
			RectTransformUtility.ScreenPointToWorldPointInRectangle(sugarBeltRect, new Vector2(-Screen.width, 0), Camera.main, out targetPos);
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Slide the sight.mp3"));
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Let's spoon some candies into the candy bag.mp3"));
			// The shovel enters only after the 3 s belt slide ends, and dragging is enabled only
			// once the shovel reaches x = 0, so the player cannot grab it early.
			sugarBelt.DOMove(new Vector3(targetPos.x, sugarBelt.position.y, sugarBelt.position.z), 3).OnComplete(() =>
			{
                Vector3 shovelOriPos = shovel.transform.position;
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
				shovel.transform.DOMove(new Vector3(0, shovelOriPos.y, 0), enterTime).OnComplete(() =>
				{
                    EnableDragAndCollider(shovel);
				});
			});
		}


        protected override void OnPrevBeginDragAction(SpriteDrag drag)
        {

        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            EnableShovel();

        }

        protected override void OnDragAction(SpriteDrag drag)
        {
            // Runs on every drag update. A full shovel pours as soon as it is inside the box area,
            // with y between 0 and pourOutPos.y and x between -1 and 1; for example (0.5, 1) pours
            // if pourOutPos.y is above 1.
            if(IsShovelFull())
            {
                if(shovel.transform.position.y > 0)
                {
                    if(shovel.transform.position.y < pourOutPos.position.y)
                    {
						if (shovel.transform.position.x > -1)
						{
							if (shovel.transform.position.x < 1)
							{
								PourOutShovel();
							}
						}
					}
                }
            }
            else
            {

            }

        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            DisableShovel();

        }


        protected override void OnClickItem(GameObject itemObj)
        {
			Debug.Log("Step12::OnClickItem");

        }

		void OnUnlock(GameObject go)
		{
		}

        protected override void OnNextButtonClick()
        {
	        GoStep(13);
        }

		bool IsShovelFull()
		{
			// Whether the candy sprite inside the shovel is visible serves as the full flag;
			// FillShovel and EmptyShovel change it by toggling that renderer.
			return candiesInShovel.GetComponent<SpriteRenderer>().enabled;
		}

        void FillShovel(string itemNumber)
        {
			AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Spoon.mp3"));
            candiesInShovel.GetComponent<SpriteRenderer>().enabled = true;
            // The image follows the touched item's name, so item "4" shows coating4.png.
            candiesInShovel.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/11/coating" + itemNumber + ".png";

		}

		void EmptyShovel()
		{
			candiesInShovel.GetComponent<SpriteRenderer>().enabled = false;
		}
        void PourOutShovel()
        {
            if(pouring)
                return;
            pouring = true;


            // Drag stays off for the whole pour and is turned back on only after the shovel has
            // rotated back.
            DisableDragAndCollider(shovel);



            // The clone copies the shovel's candy sprite and its current image before EmptyShovel
            // hides the original. Parenting the clone to the shovel makes it tilt with the shovel.
            GameObject pouredCandy = GameObject.Instantiate(candiesInShovel);
            pouredCandy.transform.position = candiesInShovel.transform.position;
            pouredCandy.transform.parent = shovel.transform;
            EmptyShovel();

			shovel.transform.DORotate(new Vector3(0,0,60), 0.5f).OnComplete(()=>
		    {
				// Once the shovel is tilted, the clone moves under the box and gets a collider of
				// radius 0.3 and a Rigidbody2D, so physics drops it into the box.
				pouredCandy.transform.parent = box.transform;
		        CircleCollider2D col = pouredCandy.AddComponent<CircleCollider2D>();
		        col.radius = 0.3f;
				Rigidbody2D rigid = pouredCandy.AddComponent<Rigidbody2D>();

		        ScheduleManager.Schedule(() => {
		            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Fall down.mp3"));
					shovel.transform.DORotate(new Vector3(0, 0, 0), 0.5f).OnComplete(() =>
					{
                        EnableDragAndCollider(shovel);
						// Sorting the candy one order above the box draws it in front of the box
						// sprite.
						pouredCandy.GetComponent<SpriteRenderer>().sortingOrder = box.GetComponent<SpriteRenderer>().sortingOrder+1;

						pouring = false;
						string[] audio = new string[]{
							"Great choice.mp3",
							"Great.mp3",
							"Nice.mp3",
							"Fabulous.mp3",
							"Beautiful.mp3",
							"Good.mp3"
						};
						AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(audio));
						// The next button appears after every pour, so the player can stop after
						// one scoop or keep pouring.
						ShowNextButton();
					});

		        }, 0.5f, false);
		    });

        }

        public void OnShovelCollide(GameObject go)
        {
            Collider2D col = go.GetComponent<ColliderEvent>().colliderTarget;
            // The item is found two levels above the hit collider. A name of "belt" means the
            // belt; otherwise the name is an item number such as "7", which maps to rights index
            // 6.
            itemName = col.transform.parent.parent.name;
            Debug.Log("col.transform.parent.parent.name: " + col.transform.parent.parent.name);
			// For a locked item, handling stops here and the shovel stays empty, but itemName
			// still holds the item's name for UnLock to use later.
			if (itemName != "belt" && !IapManagerBase.instance.CheckRights(ItemType.eGummyCandies, int.Parse(itemName) - 1))
			{
				return;
			}
			if (!IsShovelFull())
			{
				if (col.transform.parent != null)
				{
                    Debug.Log("target: " + col.transform.parent.parent.name);
					// Belt hits never fill the shovel, and a full shovel ignores every hit until
					// it has been poured.
					if (col.transform.parent.parent.name != "belt")
					{
						FillShovel(col.transform.parent.parent.name);
					}
				}
			}
			else
			{

			}
		}

        public virtual void OnPurchaseItemSuccess()
        {
            UnLock(LockType.eIAPLock);


		}

		public virtual void OnRewardShowed(string adName, int amount, bool isSkipped)
		{
            Debug.Log("Step12::OnRewardShowed");
			UnLock(LockType.eVideoLock);

		}

		public virtual void UnLock(LockType lockType)
		{
			Debug.Log("Step12::UnLock");

			// Uses the item the shovel last touched, so OnShovelCollide must already have set
			// itemName.
			Transform lockTf = itemsParent.Find(itemName).Find("[LOCK]");
			if (lockTf != null)
			{
				Destroy(lockTf.gameObject);
			}
			Transform shopTf = shopCanvas.transform.Find("MiniStore(Clone)");
			if (shopTf != null)
			{
				GameObject shop = shopTf.gameObject;
				// Detaching the store before Destroy takes it out of the hierarchy at once,
				// because Destroy only removes it at the end of the frame.
				shop.transform.parent = null;
				Destroy(shop);
			}
			// Records the right under the same zero-based index that LockItem uses, together with
			// the kind of lock that was cleared.
			IapManagerBase.instance.SetRights(ItemType.eGummyCandies, int.Parse(itemName) - 1, lockType);
		}
	}
}

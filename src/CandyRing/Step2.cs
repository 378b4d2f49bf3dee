/*
 * Runs the sugar step. The player picks one of five sugar boxes, taps it to pour into the pot,
 * taps the lemon twice for two drops, then drags the glucose syrup in. Start builds the list and
 * slides the belts in. OnClickItem stores the pick in gameInstance.sugarName and flies the shared
 * box to the centre. OnClickSingle pours the sugar, and the callback in SugarBoxAction brings in
 * the plate and syrup and enables the lemon. The syrup can only be dragged after the second lemon
 * tap, and the next button appears only once the syrup has finished pouring.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CandyRing
{
    public class Step2 : StepBaseCandyRing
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
        
        public GameObject waterpipe;
        
        public GameObject glucoseSyrup;
        public GameObject glucoseSyrupInPot;

        /// <summary>
        /// Counts lemon taps. Each landed drop sets the pot overlay alpha to 0.5 times this count,
        /// so the second drop reaches full opacity.
        /// </summary>
        private int lemonDropNumber;

        /// <summary>
        /// The whole list of praise clips goes to GetVoiceOverPath each time a sugar is picked.
        /// </summary>
        private string[] selectVoce6 = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Fabulous.mp3", "Beautiful.mp3", "Good.mp3" };

        
        /// <summary>
        /// Drag handlers for the lemon and syrup are attached here. They become draggable only when
        /// EnableDragAndCollider is called later in the sequence.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            Init();
            ShowItems();

            ScheduleManager.Schedule(()=>{
                BeltMoveIn();
            }, 0.1f);

            AddDragActions(lemon);
            AddDragActions(glucoseSyrup);
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Rebuilds the picker from the scrollItem template as five copies named "1" to "5".
        /// OnClickItem parses these names and stores them as sugarName, so they must stay numeric.
        /// </summary>
        private void ShowItems()
        {

            UIManager.DestroyChildren(itemsParent);
			
            
            for (int i = 0; i < 5; i++)
            {
                // For example, i = 0 gives ".../2/1.png". OnClickItem builds the same path from
                // sugarName, so the flying box shows the icon that was tapped.
                string url = "1candy_ring_cut/2/" + (i + 1) + ".png";
                
				GameObject item = GameObject.Instantiate(scrollItem.gameObject);

                DynamicAsset itemIcon = item.transform.Find("Box/Icon").GetComponent<DynamicAsset>();
                itemIcon.url = url;
                Transform itemTransform = item.transform;
				
                itemTransform.SetParent(itemsParent);
                itemTransform.localScale = Vector3.one;
				
                item.name = (i + 1).ToString();
                item.SetActive(true);

                Debug.Log(i);
                LockItem(item, ItemType.eCandyRingSugarBox, i, typeof(ButtonClickHandle), false);
            }
			
			SetGridRect(itemsParent.gameObject, 5);

            
        }

        /// <summary>
        /// Converts a point one screen width left of the screen origin into a world point on the
        /// belt's plane. The sugar belt then moves to that x over 3 s, keeping its y and z.
        /// </summary>
        private void BeltMoveIn()
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Firstly, add 300 gram sugar into the pan.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));

            RectTransform rectTransform = sugarBelt.GetComponent<RectTransform>();
			Vector3 worldPos = new Vector3();
			RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, new Vector2(-Screen.width, 0), Camera.main, out worldPos);
            
            sugarBelt.DOMove(new Vector3(worldPos.x, 
                                         sugarBelt.position.y, 
                                         sugarBelt.position.z), 3);
            Vector3 stovePos = stoveBelt.position;
            // The stove belt moves 7.68 units left over 3 s. The two-argument Vector3 also sets
            // its z to 0.
            stoveBelt.DOMove(new Vector3(stovePos.x - 7.68f, stovePos.y), 3);
        }


		private void ShowItem(Transform item, bool show = true)
		{

			item.Find("Box/Icon").GetComponent<Image>().enabled = show;
			item.Find("Box/Back").GetComponent<Image>().enabled = show;
			item.Find("Box/Front").GetComponent<Image>().enabled = show;
			
		}

		/// <summary>
		/// Shows every item again, so that after a new pick only the newly chosen item stays
		/// hidden.
		/// </summary>
		private void ResetItems()
		{

			foreach (Transform item in itemsParent)
			{
				ShowItem(item);
			}
		}


		/// <summary>
		/// A single box object is reused for every pick. It starts at the tapped item's position,
		/// that item's images are hidden so the box looks lifted out, and it then tweens to world
		/// (0.5, 0.5, 0) in 1 s. The screen and the box's touch stay disabled until the tween
		/// completes.
		/// </summary>
		protected override void OnClickItem(GameObject itemObj)
		{

            Debug.Log("Step2::OnClickItem");
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(selectVoce6));

            ResetItems();

			gameInstance.sugarName = itemObj.name;

            UIManager.instance.LockScreen();

			// Int32.Parse throws if the item name is not numeric. The parsed value is only logged.
			int colorIndex = System.Int32.Parse(itemObj.name);
			Debug.Log("color index: " + colorIndex);

			box.SetActive(true);
            box.transform.position = itemObj.transform.position;
            
            ShowItem(itemObj.transform, false);

            box.transform.Find("Icon").GetComponent<DynamicAsset>().url = "1candy_ring_cut/2/" + gameInstance.sugarName + ".png";
            
            DisableTouchAndCollider(box);

            box.transform.DOMove(new Vector3(0.5f, 0.5f, 0), 1).OnComplete(()=>{
                EnableTouchAndCollider(box);
                UIManager.instance.UnlockScreen();

                FingerScript.doUpdownFinger(finger.transform, box.transform.position);
            });
		}

        private void OnUnlock(GameObject go)
        {
        }

        

        public void OnClickSingle(GameObject go)
        {
            Debug.Log("OnClickSingle: "+ go.name);
            // The object's name selects the action: "box" pours the sugar, and "lemon" releases
            // one drop per tap.
            switch(go.name)
            {
                case "box":
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pour cereal.mp3"));
                    SugarBoxAction(go);
                    // Tips the box into the pot, then slides the rest of the belt's boxes off
                    // screen.
                    SugarBoxesAction();

                    FingerScript.HideFinger(finger);
                    break;
                case "lemon":
                    lemonDropNumber ++;
                    GameObject dropTemplate = lemon.transform.Find("drop").gameObject;
                    // Each tap clones the hidden drop template at the template's position and
                    // enables its renderer.
                    GameObject drop = Instantiate(dropTemplate);
                    
                    drop.GetComponent<SpriteRenderer>().enabled = true;

                    drop.transform.position = dropTemplate.transform.position;

                    drop.transform.DOMove(lemonInPot.transform.position, 1).OnComplete(()=>{
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Water drop.mp3"));
                        lemonInPot.GetComponent<SpriteRenderer>().enabled = true;
                        // The lambda reads lemonDropNumber when the drop lands, not when it was
                        // tapped. The first drop gives alpha 0.5 and the second gives 1.0.
                        lemonInPot.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f * lemonDropNumber);

                        Destroy(drop);
                    });
                    
                    // This check runs on the tap itself. The lemon therefore leaves while the
                    // second drop is still flying, and the syrup becomes draggable at the same
                    // moment.
                    if(lemonDropNumber >= 2)
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Yummy.mp3"));
                        DisableTouchAndCollider(lemon);
                        ExitScene(lemon, Direction.Right);

                        SetMenuItem(MenuUI.Ingredient.lemon2drops);

                        EnableDragAndCollider(glucoseSyrup);

                        FingerScript.HideFinger(finger);
                        FingerScript.doMoveFinger(finger.transform, glucoseSyrup.transform.position, glucoseSyrupInPot.transform.position, 1.4f);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "lemon":
                    // Swaps the lemon to its lemon.png image once the player picks it up.
                    drag.gameObject.GetComponent<DynamicAsset>().url = "1candy_ring_cut/2/lemon.png";
                    FingerScript.HideFinger(finger);
                    break;
                case "glucose_syrup":
                    FingerScript.HideFinger();
                    break;
                default:
                    break;
            }
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            
            switch (drag.gameObject.name)
            {
                // Wherever it is dropped, the lemon moves to (0, 0.5, 0) and is reparented under
                // this step. Its dragging is disabled, and tapping is enabled only when it
                // arrives, turning it into the tap target handled in OnClickSingle. The plate
                // leaves at the same time.
                case "lemon":
                    drag.gameObject.transform.DOMove(new Vector3(0, 0.5f, 0), 0.5f).OnComplete(()=>{
                        FingerScript.doUpdownFinger(finger.transform, drag.gameObject.transform.position);
                        EnableTouchAndCollider(drag.gameObject);
                    });
                    drag.gameObject.transform.parent = transform;
                    ExitScene(plate, Direction.Right);
                    DisableDragAndCollider(drag.gameObject);
                    
                    break;
                case "glucose_syrup":
                    // The sequence moves the syrup to centre in 0.5 s, tilts it 45° in 0.5 s,
                    // shows the pour stream and fades the pot syrup from 0 to 1 over 1 s, then
                    // waits 1 s. After that it hides the stream, tilts back in 0.5 s, exits, and
                    // shows the next button.
                    Sequence s = DOTween.Sequence();
                    s.Append(drag.gameObject.transform.DOMove(new Vector3(0, 0.5f, 0), 0.5f));
                    s.Append(drag.gameObject.transform.DORotate(new Vector3(0, 0, 45), 0.5f));
                    s.AppendCallback(()=>{
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Pouring sauce.mp3"));
                        glucoseSyrup.transform.Find("fall").gameObject.SetActive(true);

                        glucoseSyrupInPot.SetActive(true);
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().enabled = true;
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                        glucoseSyrupInPot.GetComponent<SpriteRenderer>().DOFade(1, 1f);
                    });
                    s.AppendInterval(1);
                    s.AppendCallback(()=>{
                        glucoseSyrup.transform.Find("fall").gameObject.SetActive(false);
                        drag.gameObject.transform.DORotate(new Vector3(0, 0, 0), 0.5f).OnComplete(()=>{
                            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
                            ExitScene(drag.gameObject, Direction.Right);

                            SetMenuItem(MenuUI.Ingredient.glucose_syrup100ml);

                            ShowNextButton();
                        });
                    });

                    // Dragging is disabled at once, so the bottle cannot be grabbed again while
                    // the sequence runs.
                    DisableDragAndCollider(drag.gameObject);
                    break;
                default:
                    break;
            }
        }

        void SugarBoxesAction()
        {
            UIManager.instance.LockScreen();

            GameObject itemBox = sugarBelt.Find("ItemBox").gameObject;
            // The box is pushed 3072 to the right of where it stands, off the screen; screen input
            // stays locked until the move ends.
            itemBox.transform.DOLocalMoveX(itemBox.transform.localPosition.x + 3072, 1).OnComplete(()=>{
                UIManager.instance.UnlockScreen();
            });
        }

        /// <summary>
        /// The shake sound is delayed 1 s and the box rotates 90° over 0.5 s. Everything in the
        /// callback runs only after the rotation ends.
        /// </summary>
        void SugarBoxAction(GameObject go)
        {
            Sequence s = DOTween.Sequence();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Shake sprinkles.mp3"), volume: 1, delay: 1.0f);
            s.Append((go.transform.DORotate(new Vector3(0, 0, 90), 0.5f)));
            s.AppendCallback(()=>{
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good.mp3"));
                SetMenuItem(MenuUI.Ingredient.sugar300g);
				
                sugarInPot.GetComponent<SpriteRenderer>().enabled = true;
                // The pot image follows the chosen sugar; for example, sugarName "3" loads
                // "inpot3.png".
                sugarInPot.GetComponent<DynamicAsset>().url = "1candy_ring_cut/2/inpot" + gameInstance.sugarName + ".png";
                // The rotation is reset before the box exits, so it leaves upright.
                go.transform.rotation = Quaternion.Euler(Vector3.zero);


                ExitScene(go, Direction.Right);

                Vector3 platePos = plate.transform.position;

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                AudioManager.Instance.PlaySoundEffect(
						AudioPathManager.Instance.GetVoiceOverPath("Then, let's add 2 drops of lemon juice.mp3"),
						volume: 1f,
						delay: 0f
					);
				// This clip is delayed 2.7 s so it plays after the lemon voice-over instead of
				// over it.
				AudioManager.Instance.PlaySoundEffect(
						AudioPathManager.Instance.GetVoiceOverPath("100 millilitter glucose syrup.mp3"),
						volume: 1f,
						delay: 2.7f
					);
                // The plate slides to x = 0, keeping its y and setting z to 0. Only when it
                // arrives does the lemon become draggable, with a finger hint showing a drag one
                // unit down.
                plate.transform.DOMove(new Vector3(0, platePos.y, 0), enterTime).OnComplete(()=>{
                    EnableDragAndCollider(lemon);
                    FingerScript.doMoveFinger(finger.transform, lemon.transform.position, lemon.transform.position + new Vector3(0, -1, 0), 1.4f);
                });

                Vector3 syrupPos = glucoseSyrup.transform.position;
                // The syrup slides to x = 2 at the same time. It stays undraggable until the
                // second lemon drop.
                glucoseSyrup.transform.DOMove(new Vector3(2, syrupPos.y, 0), enterTime).OnComplete(()=>{
                    
                });
            });
        }

        public void OnWaterPipeTapOn()
        {
            Debug.Log("OnWaterPipeTapOn");
            
            // Shows or hides the pipe's "waterfail" child stream; OnWaterPipeTapOff undoes this.
            waterpipe.transform.Find("waterfail").gameObject.SetActive(true);
        }

        public void OnWaterPipeTapOff()
        {
            Debug.Log("OnWaterPipeTapOff");
            waterpipe.transform.Find("waterfail").gameObject.SetActive(false);
        }

        protected override void OnNextButtonClick()
        {
            // Moves on to step 3.
            GoStep(3);
        }
    }
}

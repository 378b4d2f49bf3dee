/*
 * Lets the player pick a stick from a lockable scroll list and drag it into place. InitLock hooks
 * each list entry to OnClickStick, which resets the stick and animates it to stickPos before
 * enabling its drag. Update detects the dragged stick's trigger point inside col, locks input and
 * plays this object's Animation. OnPlayEnd releases the lock and shows the next button, and the
 * picked name is stored on the root RockCandy for Step6.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RockCandy
{
    public class Step5 : StepBase
    {
        public Transform beltUp;
        public Transform beltDown;
        public Transform stick;
        public Transform stickPos;
        public GameObject sticks;
        public BoxCollider2D col;
        public ScrollRect scrollBar;
        /// <summary>
        /// Name of the last clicked list entry, used in the stick image path and passed on when the
        /// next button is clicked.
        /// </summary>
        string _stickName;
        /// <summary>
        /// Start pose of the stick, restored on every pick so each selection animates from the same
        /// place.
        /// </summary>
        Vector3 _srcPos;
        Quaternion _srcRotation;
        /// <summary>
        /// The current pick animation, killed when another stick is picked before it ends.
        /// </summary>
        Sequence _seq;
        SpriteDrag _drag;

        public void OnClickStick(GameObject go)
        {
            // Stopping earlier tweens first means a quick second pick cannot leave the stick
            // mid-move or mid-scale.
            stick.DOKill();
            if (_seq != null)
            {
                _seq.Kill();
            }
            _stickName = go.name;
            // Drag stays off until the sequence completes, so the stick cannot be grabbed while it
            // grows or flies.
            stick.gameObject.GetComponent<SpriteDrag>().enabled = false;
            stick.localScale = Vector3.zero;
            stick.position = _srcPos;
            stick.rotation = _srcRotation;
            //Load stick image
            stick.gameObject.GetComponent<DynamicAsset>().url = "2rock_candy_cut/5/stick/stick"+_stickName+".png";
            float time = 0f;
            _seq = DOTween.Sequence();
            // Timeline: scale goes from 0 to 1 over 0 to 0.5 s, then move and rotate run together
            // from 0.5 to 1.0 s, since both are inserted at the same time.
            _seq.Insert(time, stick.DOScale(1f, 0.5f));
            time += 0.5f;
            _seq.Insert(time, stick.DOMove(stickPos.position, 0.5f));
            _seq.Insert(time, stick.DORotateQuaternion(stickPos.rotation, 0.5f));
            _seq.OnComplete(() => { stick.gameObject.GetComponent<SpriteDrag>().enabled = true; });
        }

        void Start()
        {
            _drag = stick.gameObject.GetComponent<SpriteDrag>();
            _drag.OnBeginDragAction += OnDragBegin;
            _srcPos = stick.position;
            _srcRotation = stick.rotation;
            
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            AudioManager.Instance.PlaySoundEffect(
                AudioPathManager.Instance.GetVoiceOverPath("See all those lovely sticks.mp3"));
            // The upper belt moves one screen width left while the lower belt moves a fixed 7.5
            // units, both over 3 s.
            beltUp.DOMoveX(beltUp.position.x-Native2dScreenUtil.GetScreenWidth(), 3f, false);
            beltDown.DOMoveX(beltDown.position.x-7.5f, 3f, false);
            InitLock();
        }

        public void OnUnlock(GameObject go)
        {
            
        }
        public void InitLock()
        {
            int count = scrollBar.content.childCount;
            for (int i = 0; i < count; i++)
            {
                GameObject item = scrollBar.content.GetChild(i).gameObject;
                
                // The handler sits on the first child of the entry's first child; it is added
                // there if absent, so every entry ends up with one.
                ButtonClickHandle click = item.transform.GetChild(0).GetChild(0).GetComponent<ButtonClickHandle>();

                if (click == null)
                {
                    click = item.transform.GetChild(0).GetChild(0).gameObject.AddComponent<ButtonClickHandle>();
                }
                click.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
                click.OnClick = OnClickStick;
                click.OnUnlock = OnUnlock;
                // Index i ties each entry to its stick lock slot, with video as the lock type.
                click.InitLock(ItemType.eRockCandyStick, i, true, LockType.eVideoLock);
            }
        }
        public void OnDragBegin(SpriteDrag drag)
        {
            string[] voAudios = new string[]{"Great choice.mp3",
                                            "Great.mp3", "Nice.mp3","Fabulous.mp3",
                                            "Beautiful.mp3","Good.mp3"};
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voAudios));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Drag corn.mp3"));
        }
        void Update()
        {
            // Clearing _drag.enabled inside the block makes this fire once per pick; OnClickStick
            // turns drag back on for a new pick.
            if (_drag != null && _drag.isDragging && _drag.enabled && col.OverlapPoint(_drag.triggerPos.position))
            {
                _drag.enabled = false;
                UIManager.instance.LockScreen();
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Spoon.mp3"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
                sticks.transform.DOMoveX(20, 0.5f, false);
                gameObject.GetComponent<Animation>().Play();
            }
        }

        /// <summary>
        /// Undoes the screen lock taken in Update and records one stick in the menu.
        /// </summary>
        public void OnPlayEnd()
        {
            ShowNextButton();
            SetMenuItem(MenuUI.Ingredient.stickx1);
            UIManager.instance.UnlockScreen();
        }



        protected override void OnNextButtonClick()
        {
            // Stored before GoStep(6) so Step6 can load the same stick image.
            transform.root.GetComponent<RockCandy>().stickName = _stickName;
            GoStep(6);
        }
    }
}

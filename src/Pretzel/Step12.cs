/*
 * Runs the chocolate-picking step of the pretzel flow. A belt of video-locked chocolate choices
 * slides in, and a tap on one glides a plate of that chocolate's chunks toward the bowl. Four taps
 * on the plate then pour it into the bowl stage by stage before the blender moves in. The chosen
 * index is kept in _chocolateIndex and copied to the root Pretzel component for the later steps.
 * _clickTime counts the pours and picks both the plate and bowl images, while _isClickPlate
 * together with Update spaces plate taps apart. Hover and drag callbacks start and stop a water
 * particle effect over the bowl.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Pretzel
{
    public class Step12 : StepBase
    {
        public Transform scrollRect;
        public Transform itemsParent;
        public Transform belt;
        public Transform plate;
        public GameObject chocolateInBowl;
        public Transform blender;
        public Transform blenderPos;
        /// <summary>
        /// Set on the first plate tap, so the belt move and the menu entry happen only once.
        /// </summary>
        bool _isScrollBarOut = false;
        int _chocolateIndex;
        /// <summary>
        /// Counts pour stages. Both onPlateclick and OnChangeChocolate advance it, and picking
        /// another chocolate does not reset it.
        /// </summary>
        public int _clickTime = 0;
        float _clickInterval = 0f;
        bool _isClickPlate = false;

        /// <summary>
        /// Keeps the water particles from being restarted on every hover event while they are
        /// already playing.
        /// </summary>
        bool _isPlayingWater = false;

        #region ScrollItems
        void ScrollItems()
        {
            ScheduleManager.Schedule(() =>
            {
                ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), 1.5f);
            }, 0);
        }
        #endregion

        void Start()
        {
            UIManager.instance.LockScreen();

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Selection bar move in.mp3"), 1, 0);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow So many flavors.mp3"), 1, 0);

            // The belt travels one screen width to the left over 4 seconds, and input stays locked
            // until it lands. The GridLayoutGroup is disabled afterwards so the items keep their
            // places; hiding the picked item then leaves a gap instead of shifting its neighbours.
            belt.DOMoveX(belt.position.x - Native2dScreenUtil.GetScreenWidth(), 4).OnComplete(delegate ()
            {
                UIManager.instance.UnlockScreen();
                ScrollRect scroll = scrollRect.gameObject.GetComponent<ScrollRect>();
                GridLayoutGroup grid = scroll.content.gameObject.GetComponent<GridLayoutGroup>();
                grid.enabled = false;
            });
            // Lock handles are set up right away, while the belt is still moving.
            InitLock(scrollRect.gameObject.GetComponent<ScrollRect>());
        }

        public void OnUnlock(GameObject go)
        {
        }

        public void InitLock(ScrollRect scrollBar)
        {
            int childCount = scrollBar.content.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject child = scrollBar.content.GetChild(i).gameObject;
                // Each item's handle sits on its first grandchild. One is added when missing, so
                // every item gets the click and unlock callbacks, with i as its 0-based lock
                // index.
                ButtonClickHandle handle = child.transform.GetChild(0).GetChild(0).GetComponent<ButtonClickHandle>();
                if (handle == null)
                    handle = child.transform.GetChild(0).GetChild(0).gameObject.AddComponent<ButtonClickHandle>();
                handle.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
                handle.OnClick = onClickChocolate;
                handle.OnUnlock = OnUnlock;
                handle.InitLock(ItemType.ePretzelChocolate, i, false, LockType.eVideoLock);
            }
        }

        public void onClickChocolate(GameObject go)
        {
            // The clicked object's name must be an integer equal to its child index in the scroll
            // content, or int.Parse throws.
            int index = int.Parse(go.name);
            ScrollRect scrollBar = scrollRect.gameObject.GetComponent<ScrollRect>();
            int childCount = scrollBar.content.childCount;
            // Every item is shown again first, so only the latest pick stays hidden, as if lifted
            // off the belt.
            for (int i = 0; i < childCount; i++)
            {
                scrollBar.content.GetChild(i).gameObject.SetActive(true);
            }
            scrollBar.content.GetChild(index).gameObject.SetActive(false);
            _chocolateIndex = index;
            string[] voiceOverPaths = new string[]{
                "Great choice.mp3",
                "Great.mp3",
                "Yummy.mp3",
                "Nice.mp3",
                "Delicious.mp3",
                "Fabulous.mp3",
                "Sweet.mp3",
                "Good.mp3"
            };
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voiceOverPaths));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            // Chunk images use a 1-based number while bowl mix images use the 0-based index. For
            // example, picking child 2 loads chunk 3_1 and mix chocolate2_0.
            plate.GetChild(0).gameObject.GetComponent<DynamicAsset>().url = "5pretzel_cut/12-14/chunck/" + (_chocolateIndex + 1) + "_1.png";
            chocolateInBowl.GetComponent<DynamicAsset>().url = "5pretzel_cut/12-14/mix/chocolate" + index + "_0.png";
            // Any running plate tween is stopped before the plate's position is read. The plate
            // then starts on the picked item and glides back to that spot in 0.5 seconds, and
            // plate taps are blocked until it arrives.
            plate.DOKill();
            plate.gameObject.SetActive(true);
            Vector3 dest = plate.position;
            plate.position = scrollBar.content.GetChild(index).position;
            _isClickPlate = true;
            plate.DOMove(dest, 0.5f).OnComplete(delegate ()
            {
                _isClickPlate = false;
                _clickInterval = 0f;
            });
        }

        /// <summary>
        /// Stops the pour effect, sends the blender off to the right and shows the next button.
        /// </summary>
        public void OnFinished()
        {
            _isPlayingWater = false;
            StopWaterParticles(transform.Find("Canvas"));
            ExitScene(blender.gameObject, StepBase.Direction.Right);
            ShowNextButton();
        }
        public void OnHover()
        {
            if (!_isPlayingWater)
            {
                _isPlayingWater = true;
                PlayWaterParticles(transform.Find("Canvas"), chocolateInBowl.transform.position);
            }

        }
        public void OnHoverOut()
        {
            _isPlayingWater = false;
            StopWaterParticles(transform.Find("Canvas"));
        }

        public void OnEndDrag()
        {
            _isPlayingWater = false;
            StopWaterParticles(transform.Find("Canvas"));
        }
        /// <summary>
        /// Continues the bowl image sequence from where the pours left it. After four plate taps
        /// _clickTime is 4, so the first call loads chocolate{index}_5.
        /// </summary>
        public void OnChangeChocolate()
        {
            _clickTime++;
            chocolateInBowl.GetComponent<DynamicAsset>().url = "5pretzel_cut/12-14/mix/chocolate" + _chocolateIndex + "_" + _clickTime + ".png";
        }

        protected override void OnNextButtonClick()
        {
            GoStep(StepName.Step13);
        }

        public void onPlateclick()
        {
            // Ignores taps once four pours are done, and while the cooldown or the plate glide is
            // active.
            if (_clickTime >= 4 || _isClickPlate)
                return;
            _isClickPlate = true;
            if (!_isScrollBarOut)
            {
                _isScrollBarOut = true;
                belt.DOMoveX(20, 0.5f);
                SetMenuItem(MenuUI.Ingredient.chocolate300g);
            }
            plate.DOKill();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
            transform.root.gameObject.GetComponent<Pretzel>().chocolateIndex = _chocolateIndex;
            // Trace for _clickTime 0 to 3. The plate shows chunk images _2, _3 and _4 and is then
            // hidden. Meanwhile the bowl first becomes visible, still showing the _0 mix set when
            // the chocolate was picked, then moves on to _1, _2 and _3.
            if (_clickTime <= 2)
            {
                plate.GetChild(0).gameObject.GetComponent<DynamicAsset>().url = "5pretzel_cut/12-14/chunck/" + (_chocolateIndex + 1) + "_" + (_clickTime + 2) + ".png";
            }
            else
            {
                plate.GetChild(0).gameObject.SetActive(false);
            }
            if (_clickTime == 0)
            {
                chocolateInBowl.gameObject.SetActive(true);
            }
            else
            {
                chocolateInBowl.GetComponent<DynamicAsset>().url = "5pretzel_cut/12-14/mix/chocolate" + _chocolateIndex + "_" + _clickTime + ".png";
            }
            _clickTime++;
            // The fourth pour brings the blender to blenderPos and sends the plate out to the
            // right.
            if (_clickTime >= 4)
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                blender.DOMove(blenderPos.position, 0.5f);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
                ExitScene(plate.gameObject, StepBase.Direction.Right);
            }
        }

        void Update()
        {
            // onPlateclick never clears _isClickPlate itself, so after a plate tap the next one is
            // accepted only once a full second of frame time has passed.
            if (_isClickPlate)
            {
                _clickInterval += Time.deltaTime;
                if (_clickInterval >= 1)
                {
                    _isClickPlate = false;
                    _clickInterval = 0f;
                }
            }
        }
    }
}

/*
 * Runs the decorating step. Two video-locked scroll lists, sprinkles and candies, slide in one at
 * a time. Tapping an item selects it, and each OnDecorate call stamps a copy of the selected
 * decoration under the pointer. _decorateType and _decorateId hold the current selection and are
 * reset whenever a list is shown, so a list must be opened and an item tapped before anything is
 * placed. Once a sprinkle and a candy have both been placed, the next button appears. Clicking it
 * captures takePhotoCamera into a texture and stores it, with rectTrans's rect, on the root
 * Pretzel for Step15.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Pretzel
{
    public class Step14 : StepBase
    {
        public Transform scrollForSprinkle;
        public Transform scrollForCandy;
        public Transform scrollPos;
        public GameObject item;
        public Transform parent;
        public DynamicAsset flour;
        public Camera takePhotoCamera;
        public RectTransform rectTrans;
        public Transform startPos;

        public Canvas can;
        public enum DecorateType
        {
            none,
            sprinkle,
            candy
        }
        DecorateType _decorateType;
        int _decorateId;

        /// <summary>
        /// The sprinkle list's starting position, captured in Start. It serves as the parking spot
        /// for whichever list is not being shown.
        /// </summary>
        Vector3 _hidePos;
        /// <summary>
        /// Each flag becomes true on the first placement of its type and then stays true.
        /// </summary>
        bool _sprinkleFinished;
        bool _candyFinished;

        /// <summary>
        /// Let the scroll preview run only the first time each list arrives.
        /// </summary>
        bool _isShowedSprinkle = false;
        bool _isShowedCandy = false;

        #region ScrollItems
        void ScrollItems(Transform scrollRect, Transform itemsParent)
        {
            ScheduleManager.Schedule(() =>
            {
                ScrollRectHelper.instance.ScrollToLeft(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), 1.5f);
            }, 0);
        }
        #endregion
        public void OnshowClick(ScrollRect scroll, int index)
        {
            // All highlights are switched off before the one at index is switched on, so exactly
            // one highlight shows when index is a valid child position.
            int childCount = scroll.content.childCount;
            for (int i = 0; i < childCount; i++)
            {
                scroll.content.GetChild(i).GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            }
            scroll.content.GetChild(index).GetChild(0).gameObject.GetComponent<Image>().enabled = true;
        }
        public void OnShowSprinkleScroll()
        {
            // Stopping a half-finished slide makes repeated taps restart the move from the current
            // position instead of stacking tweens.
            scrollForSprinkle.DOKill();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Selection bar move in.mp3"));
            scrollForSprinkle.DOMove(scrollPos.position, 0.5f).OnComplete(delegate ()
            {
                if (!_isShowedSprinkle)
                {
                    _isShowedSprinkle = true;
                    ScrollItems(scrollForSprinkle, scrollForSprinkle.GetComponent<ScrollRect>().content);
                }
            });
            // Switching type resets the selection to -1, so OnDecorate does nothing until an item
            // in the new list is tapped. The other list jumps straight to _hidePos without
            // animating.
            _decorateType = DecorateType.sprinkle;
            _decorateId = -1;
            scrollForCandy.position = _hidePos;
        }

        public void OnShowCandyScroll()
        {
            scrollForCandy.DOKill();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Selection bar move in.mp3"));
            scrollForCandy.DOMove(scrollPos.position, 0.5f).OnComplete(delegate ()
            {
                if (!_isShowedCandy)
                {
                    _isShowedCandy = true;
                    ScrollItems(scrollForCandy, scrollForCandy.GetComponent<ScrollRect>().content);
                }
            });
            _decorateType = DecorateType.candy;
            _decorateId = -1;
            scrollForSprinkle.position = _hidePos;
        }

        public void OnSprinkleClick(GameObject go)
        {
            int id = int.Parse(go.name);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
            string[] voiceOverPaths = new string[]{
                "Great choice.mp3",
                "Great.mp3",
                "Nice.mp3",
                "Fabulous.mp3",
               "Yummy.mp3",
               "Wow! You are so talented.mp3",
                "Delicious.mp3",
                "Good.mp3"
            };
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voiceOverPaths));

            // Item names start at 1 while child indices start at 0, hence id - 1; the id itself
            // stays 1-based for the image path.
            OnshowClick(scrollForSprinkle.GetComponent<ScrollRect>(), id - 1);
            _decorateId = id;
        }

        public void OnCandyClick(GameObject go)
        {
            int id = int.Parse(go.name);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Click button.mp3"));
            string[] voiceOverPaths = new string[]{
                "Great choice.mp3",
                "Great.mp3",
                "Nice.mp3",
                "Fabulous.mp3",
               "Yummy.mp3",
               "Wow! You are so talented.mp3",
                "Delicious.mp3",
                "Good.mp3"
            };
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voiceOverPaths));
            OnshowClick(scrollForCandy.GetComponent<ScrollRect>(), id - 1);
            _decorateId = id;
        }
        public void OnUnlock(GameObject go)
        {
        }

        public void InitLock(ScrollRect scrollBar, int type)
        {
            int childCount = scrollBar.content.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject child = scrollBar.content.GetChild(i).gameObject;
                ButtonClickHandle handle = child.transform.GetChild(0).GetChild(0).GetComponent<ButtonClickHandle>();
                if (handle == null)
                    handle = child.transform.GetChild(0).GetChild(0).gameObject.AddComponent<ButtonClickHandle>();
                handle.popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
                // Type 0 wires candy items and any other value wires sprinkle items. Start passes
                // 0 for the candy list and 1 for the sprinkle list.
                if (type == 0)
                {
                    handle.OnClick = OnCandyClick;
                    handle.OnUnlock = OnUnlock;
                    handle.InitLock(ItemType.ePretzelCandy, i, true, LockType.eVideoLock);
                }
                else
                {
                    handle.OnClick = OnSprinkleClick;
                    handle.OnUnlock = OnUnlock;
                    handle.InitLock(ItemType.ePretzelSprinkle, i, true, LockType.eVideoLock);
                }
            }
        }

        public void OnDecorate()
        {
            // Nothing is placed until a list has been shown and an item tapped.
            if (_decorateId == -1 || _decorateType == DecorateType.none)
                return;
            if (_decorateType == DecorateType.sprinkle)
            {
                GameObject go = GameObject.Instantiate(item);
                go.GetComponent<DynamicAsset>().url = "5pretzel_cut/14.1-15/sprinkles/sprinkles" + _decorateId + ".png";
                go.transform.SetParent(parent);
                // The pointer position is converted through Camera.main, and z is forced to 0, so
                // the copy lands under the tap.
                Vector2 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                go.transform.position = new Vector3(curPos.x, curPos.y, 0f);
                // Each copy starts at zero scale and grows to full size over 0.5 seconds. Copies
                // pile up under parent, and nothing here removes them.
                go.transform.localScale = Vector3.zero;
                go.SetActive(true);
                go.transform.DOScale(Vector3.one, 0.5f);
                _sprinkleFinished = true;
                SetMenuItem(MenuUI.Ingredient.sprinkles30g);
            }
            else if (_decorateType == DecorateType.candy)
            {
                GameObject go = GameObject.Instantiate(item);
                go.GetComponent<DynamicAsset>().url = "5pretzel_cut/14.1-15/candy/candy" + _decorateId + ".png";
                go.transform.SetParent(parent);
                Vector2 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                go.transform.position = new Vector3(curPos.x, curPos.y, 0f);
                go.transform.localScale = Vector3.zero;
                go.SetActive(true);
                go.transform.DOScale(Vector3.one, 0.5f);
                _candyFinished = true;
                SetMenuItem(MenuUI.Ingredient.candies30g);
            }
            // Both kinds are required. After that, every further placement calls ShowNextButton
            // again.
            if (_sprinkleFinished && _candyFinished)
            {
                ShowNextButton();
            }
        }

        public Texture2D CaptureCamera(Camera camera, Rect rect)
        {
            // Renders the camera into a temporary RenderTexture the size of rect and makes it
            // active, so ReadPixels copies from it into an RGB24 texture. Apply then uploads the
            // pixels. The temporary target and the camera and active bindings are released before
            // returning, and the caller owns the returned Texture2D.
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);

            camera.targetTexture = rt;
            camera.Render(); camera.Render();
            RenderTexture.active = rt;

            Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            screenShot.ReadPixels(rect, 0, 0);
            screenShot.Apply();

            Object.Destroy(rt);
            camera.targetTexture = null;
            RenderTexture.active = null;
            return screenShot;
        }

        void Start()
        {
            _hidePos = scrollForSprinkle.position;
            InitLock(scrollForCandy.gameObject.GetComponent<ScrollRect>(), 0);
            InitLock(scrollForSprinkle.gameObject.GetComponent<ScrollRect>(), 1);
            // The base pretzel image follows Step12's chocolate index; index 2 loads 2.png from
            // this folder.
            flour.url = "5pretzel_cut/14.1-15/" + transform.root.gameObject.GetComponent<Pretzel>().chocolateIndex + ".png";
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Time to decorate.mp3"));
        }
        void Update()
        {
        }

        protected override void OnNextButtonClick()
        {
            // The factors of 100 cancel. For example, a screen width of 10 and a canvas x scale of
            // 0.01 give ceil(10 / 0.01) = 1000 pixels.
            int screenWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
            int screenHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.x));
            Rect takeRect = new Rect(Vector2.zero, new Vector2(screenWidth, screenHeight));
            // The capture and rect are stored on the root Pretzel before switching steps, so
            // Step15 can load them.
            transform.root.gameObject.GetComponent<Pretzel>().tex = CaptureCamera(takePhotoCamera, takeRect);
            transform.root.gameObject.GetComponent<Pretzel>().rect = rectTrans.rect;
            GoStep(StepName.Step15);
        }
    }
}

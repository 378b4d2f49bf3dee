/*
 * Runs the eating step. The pretzel picture captured in Step14 becomes the source of a
 * RenderTexturePainter, and each press bites into it while a PaintCompleteChecker tracks how much
 * has been covered. When a release finds progress of at least 0.8, the step finishes once: it
 * shows the completion effect, the next button and an eat-again button. Reset clears the canvas
 * and the checker so the pretzel can be eaten again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.SceneManagement;

namespace Pretzel
{
    public class Step15 : StepBase
    {
        public RenderTexturePainter painter;
        public PaintCompleteChecker checker;
        bool _isFinished = false;
        public Button btnEatAgain;
        public Button tapToEat;
        public Canvas can;
        /// <summary>
        /// Together with _timeSincePlay and _VoiceLen, this stops the chomp sound from restarting
        /// on every press. The cooldown lasts as long as eatAudio.
        /// </summary>
        bool _isVoicePlaying = false;
        float _timeSincePlay;
        float _VoiceLen;
        public Particle2DSystem ps;

        public AudioClip eatAudio;
        public void HideTapToEat()
        {
            if (tapToEat.gameObject.activeSelf)
            {
                tapToEat.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate ()
                {
                    tapToEat.gameObject.SetActive(false);
                });
            }
        }
        public void Init()
        {
            // The painter canvas is the screen size divided by the canvas scale; the factors of
            // 100 cancel out.
            painter.canvasWidth = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenWidth() / (100 * can.transform.localScale.x));
            painter.canvasHeight = Mathf.CeilToInt(100 * Native2dScreenUtil.GetScreenHeight() / (100 * can.transform.localScale.y));
            // The texture stored by Step14 becomes the painter's source before Init runs.
            painter.sourceTexture = transform.root.gameObject.GetComponent<Pretzel>().tex;
            painter.Init();
            checker.Reset();
            ShowTapToEat();
        }

        public void Reset()
        {
            btnEatAgain.gameObject.SetActive(false);
            btnEatAgain.transform.localScale = Vector3.zero;
            painter.ResetCanvas();
            checker.Reset();
            // Clearing _isFinished lets the 0.8 progress check fire again on the next round.
            _isFinished = false;
        }
        void Start()
        {
            _VoiceLen = eatAudio.length;
            Init();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Voila cant wait to try.mp3"));
        }

        void ShowTapToEat()
        {
            tapToEat.transform.localScale = Vector3.zero;
            tapToEat.gameObject.SetActive(true);
            tapToEat.transform.DOScale(Vector3.one, 0.5f);
        }

        void HideEatAgainButton()
        {
            btnEatAgain.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate ()
            {
                btnEatAgain.gameObject.SetActive(false);
            });
        }

        protected override void OnNextButtonClick()
        {
            // Marks the step done, shrinks the eat-again button away and returns to the map.
            StepDone();
            HideEatAgainButton();
            GoMap();
        }

        public void ShowReEat()
        {
            btnEatAgain.transform.DOKill();
            btnEatAgain.transform.localScale = Vector3.zero;
            btnEatAgain.gameObject.SetActive(true);
            btnEatAgain.transform.DOScale(Vector3.one, 0.5f);
        }
        void Update()
        {
            if (_isVoicePlaying)
            {
                _timeSincePlay += Time.deltaTime;
                if (_timeSincePlay >= _VoiceLen)
                {
                    _timeSincePlay = 0;
                    _isVoicePlaying = false;
                }
            }
            // The painter check uses Unity's object truthiness, so an unassigned or destroyed
            // painter makes presses and releases do nothing.
            if (Input.GetMouseButtonDown(0) && painter)
            {
                if (!_isVoicePlaying)
                {
                    _isVoicePlaying = true;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Monster eat.mp3"));
                }
                HideTapToEat();
                // Each press applies the brush twenty times at the press point, to both the
                // painter and the checker.
                for (int i = 0; i < 20; i++)
                {
                    painter.ClickDraw(Input.mousePosition, null, null, painter.brushScale, null, null);
                    checker.ClickDraw(Input.mousePosition);
                }
                // A crumb particle prefab is loaded from Resources on every press, parented to
                // this step and played at the press point.
                GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Particle/Prefab/Bit"));
                go.transform.SetParent(transform);
                go.transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);
                go.GetComponent<Particle2DSystem>().Play();
            }

            if (Input.GetMouseButtonUp(0) && painter)
            {
                painter.EndDraw();

                // Progress is checked only on release, and _isFinished limits the finish to once
                // per round until Reset.
                if (checker.Progress >= 0.8 && !_isFinished)
                {
                    _isFinished = true;
                    painter.ShowScribbleComplete();
                    ShowNextButton();
                    ShowReEat();
                }
            }
        }
    }
}

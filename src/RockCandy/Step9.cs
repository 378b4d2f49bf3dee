/*
 * Lets the player eat the rock candy in five bites. The first mouse press anywhere hides the tap
 * hint, and each press that lands on the candy's collider takes a bite. A bite plays a sound,
 * flashes the bite mark by scaling it from zero to one, and lowers the candy image's fill by 0.2
 * over half a second. After the fifth bite the next and eat-again buttons appear. Eat again
 * refills the candy; next marks the step done and returns to the map.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace RockCandy
{
    public class Step9 : StepBase
    {
        /// <summary>
        /// 吃了多少次
        /// </summary>
        private int _eatStep = 0;

        public Transform cut;
        public GameObject stick;

        public GameObject rockCandy;
        private BoxCollider2D _col;
        private Image _rockCandyImg;
        /// <summary>
        /// True while a bite's fill tween runs; further presses are ignored until it completes.
        /// </summary>
        private bool _eating = false;

        public Button EatAgain;

        private bool _isFirstTouch = true;

        public Button TapToEat;

        public void OnEatAgain()
        {
            _eatStep = 0;
            // Resets the fill to full; together with the zeroed counter this allows another five
            // bites.
            _rockCandyImg.fillAmount = 1f;

            HideEatAgainButton();
        }
        
        private void Start()
        {
            _col = rockCandy.GetComponent<BoxCollider2D>();
            _rockCandyImg = rockCandy.GetComponent<Image>();

            TapToEat.transform.DOScale(Vector3.one, 0.5f);

            stick.GetComponent<DynamicAsset>().url = "2rock_candy_cut/5/stick/stick" + transform.root.gameObject.GetComponent<RockCandy>().stickName + ".png";
            rockCandy.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/rock_candy/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + ".png";

            cut.gameObject.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/cut/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + ".png";


            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Voila cant wait to try.mp3"),1f,0f);
        }

        private void HideEatAgainButton()
        {
            EatAgain.transform.DOScale(Vector3.zero, 0.5f).OnComplete(()=>{
                EatAgain.gameObject.SetActive(false);
            });
        }
        private void ShowEatAgainButton()
        {
            EatAgain.gameObject.SetActive(true);
            EatAgain.transform.DOScale(Vector3.one, 0.5f);
        }
        private void EatOneTime()
        {
            // At 0.2 per bite, five bites take the fill from 1 to 0: 1, 0.8, 0.6, 0.4, 0.2, 0.
            if (_eatStep >= 5 || _eating)
            {
                return;
            }

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Monster eat.mp3"),1f,0f);

            _eating = true;
            _eatStep++;

            // Killing the running tween and zeroing the scale restarts the bite mark flash from
            // scratch on each bite.
            cut.DOKill();
            cut.localScale = Vector3.zero;
            cut.DOScale(new Vector3(1f, 1f, 1f), 0.5f).OnComplete(()=>
                {
                    cut.localScale = Vector3.zero;
                });

            _rockCandyImg.DOFillAmount(_rockCandyImg.fillAmount - 0.2f, 0.5f).OnComplete(()=>
                {
                    _eating = false;
                    if (_eatStep >= 5) {
                        ShowNextButton();
                        ShowEatAgainButton();
                    }
                });
        }

        protected override void OnNextButtonClick()
        {
            StepDone();
            HideEatAgainButton();
            GoMap();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                
                if (_isFirstTouch)
                {
                    _isFirstTouch = false;
                    TapToEat.transform.DOScale(Vector3.zero , 0.5f);
                }

                // The press is converted to world space, and only its x and y are tested against
                // the 2D collider.
                var mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                if (_col.OverlapPoint(new Vector2(mousePos.x, mousePos.y)))
                {
                    EatOneTime();
                }
            }




        }
    }
}

/*
 * Stirs the syrup with a robot arm, then waits on an hourglass while the rock candy grows. Start
 * loads the stick, cup and candy images from the names saved by Step2 and Step5. Dragging the
 * arm's trigger into col snaps the arm into place and shows the next button. The first next click
 * starts the hourglass, the particles and a fade-in of the candy lasting hourGlass.totalTime. When
 * Update sees the hourglass finished, it moves the stick into the bottle and clears the scene, and
 * a later next click goes to step 8.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RockCandy
{
    public class Step6 : StepBase
    {
        public Transform belt;
        public Transform arm;
        public Transform armPos;
        public GameObject stick;
        public GameObject sugarInBottle;
        public BoxCollider2D col;
        public Transform triggerPos;
        public HourGlass hourGlass;
        public Transform hourGlassPos;
        public GameObject rockCandy;
        public Particle2DSystem ps;
        /// <summary>
        /// Stays 0 until the first next click starts the hourglass; any click after that goes to
        /// step 8.
        /// </summary>
        private int _nextButtonClickCount = 0;
        /// <summary>
        /// Guards the finish block in Update so it runs only in the first frame
        /// hourGlass.isFinished is seen.
        /// </summary>
        private bool _isFinished = false;

        private void Start()
        {
            base.Start();
            stick.GetComponent<DynamicAsset>().url = "2rock_candy_cut/5/stick/stick"+transform.root.GetComponent<RockCandy>().stickName+".png";
            sugarInBottle.GetComponent<DynamicAsset>().url = "2rock_candy_cut/4/cup/"+transform.root.GetComponent<RockCandy>().sugarName + ".png";
            rockCandy.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/rock_candy/"+transform.root.GetComponent<RockCandy>().sugarName + ".png";
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            // Arm dragging is enabled only after the 5 second belt slide, together with a finger
            // hint that moves from the trigger to col.
            belt.DOMoveX(belt.position.x - 7.5f, 5f, false).OnComplete(() =>
            {
                //小手指示拖动
                FingerScript.doMoveFinger(finger.transform, triggerPos.position, col.transform.position, 1.4f);
                EnableDragAndCollider(arm.gameObject);
            });
        }

        private void Update()
        {
            // Drag is switched off inside the block, and the arm then snaps to armPos over 0.5 s
            // before the next button appears.
            if (col.OverlapPoint(triggerPos.position) && arm.gameObject.GetComponent<SpriteDrag>().isDragging)
            {
                arm.gameObject.GetComponent<SpriteDrag>().enabled = false;
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Liquid hit.mp3"));
                //搅玻璃罐里的糖水
                arm.DOMove(armPos.position, 0.5f, false).OnComplete(() =>
                {
                    FingerScript.HideFinger(finger);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Kids Laughing 2.mp3"));
                    ShowNextButton();
                });
            }

            if (hourGlass.isFinished && !_isFinished)
            {
                _isFinished = true;
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"));
                stick.transform.SetParent(sugarInBottle.transform);
                ExitScene(arm.gameObject,Direction.Right);
                ExitScene(hourGlass.gameObject,Direction.Right);
                ShowNextButton();
            }
        }
        protected override void OnNextButtonClick()
        {
            if (_nextButtonClickCount > 0)
            {
                GoStep(8);
            }
            else if(_nextButtonClickCount == 0)
            {
                _nextButtonClickCount++;
                hourGlass.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                AudioManager.Instance.PlaySoundEffect(
                    AudioPathManager.Instance.GetVoiceOverPath("Your rock candy will be ready soon.mp3"));
                hourGlass.transform.DOMove(hourGlassPos.position, 0.5f, false).OnComplete(() =>
                {
                    hourGlass.OnStart();
                    ps.Play();
                    // The candy fades to opaque over the same totalTime the hourglass runs, and
                    // the particles stop when the fade ends.
                    rockCandy.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), hourGlass.totalTime)
                        .OnComplete(() => { ps.Stop(false); });
                });
            }
        }
    }
}

/*
 * Runs the stirring step. Pressing the stove button lights the fire and slides the stirring rod
 * in. Stirring then counts only while the rod is dragged with the mouse held and its trigger point
 * is over the pot's collider. While stirring, the ball spins in a loop, a mixing sound and water
 * particles play, and elapsed time advances the progress bar and swaps the pot image every 2.5
 * seconds. Leaving the collider or letting go stops the effects. Once eight seconds of stirring
 * have built up, the effects stop, the rod leaves and the next button leads to step 4.
 */
using UnityEngine;
using DG.Tweening;


namespace RockCandy
{
    public class step3 : StepBase
    {
        public Transform ball;
        public SpriteDrag drag;
        public BoxCollider2D col;
        public TextureSwitch waterDrop;
        public DynamicAsset asset;
        public GameObject fire;
        public ProccessBar pb;
        private Sequence _seq;
        /// <summary>
        /// True while the spin sequence, mixing sound and particles are running; each stop branch
        /// clears it together with them.
        /// </summary>
        private bool _isRorating;
        /// <summary>
        /// Stirring time accumulated across separate stirs. It is never reset, so breaks in
        /// stirring do not lose progress.
        /// </summary>
        private float _timePass;
        private float _timeNeed = 8f;
        private bool _isFinished;
        private bool _isPlayedVO = false;

        /// <summary>
        /// Number of the next pot image to show; it starts at 1 because Start already sets image 0.
        /// </summary>
        private int _stepNow = 1;

        private void Start()
        {
            base.Start ();
            // Fills three texture paths, indices 0 to 2, from the sugar name and the index.
            for (int i = 0; i < 3; i++)
            {
                waterDrop.path[i] = "2rock_candy_cut/3/mixture" + transform.root.gameObject.
                    GetComponent<RockCandy>().sugarName + "_" + i + ".png";
            }

            waterDrop.gameObject.GetComponent<DynamicAsset>().url = "2rock_candy_cut/3/mixture" + transform.root.gameObject.
                GetComponent<RockCandy>().sugarName + "_0.png";

            asset.url = "2rock_candy_cut/3/pot_water" + transform.root.gameObject.
                GetComponent<RockCandy>().sugarName + "_0.png";

            FingerScript.doUpdownFinger (finger.transform, transform.Find("stove/button").position);
            EnableTouchAndCollider (transform.Find("stove/button").gameObject);
        }

        public void OnClickStart()
        {
            // A lit fire means the button was already pressed, so repeat presses do nothing.
            if (fire.activeSelf)
            {
                return;
            }

            fire.SetActive(true);

            FingerScript.HideFinger (finger);

            // The rod stays undraggable while it slides to x 0 and is enabled only when that move
            // completes.
            DisableDragAndCollider (drag.gameObject);

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open Close Door.mp3"),1f,0f);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Kids Laughing 2.mp3"),1f,0f);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"),1f,0.2f);

            drag.transform.DOMoveX(0f, 1f).OnComplete(()=>{

                EnableDragAndCollider (drag.gameObject);
            });
        }

        public void checkProccess (){
            
            // Advances at most one image per call. For example, at 2.6 seconds with _stepNow 1,
            // 2.5 <= 2.6 picks pot_water image 1 and _stepNow becomes 2, whose threshold is 5
            // seconds. Progress is then 2.6 / 8 = 0.325.
            if (_stepNow*2.5f <= _timePass) {
                asset.url = "2rock_candy_cut/3/pot_water" + transform.root.gameObject.GetComponent<RockCandy>().sugarName  + "_" + _stepNow+".png";
                _stepNow++;
            }
            pb.SetProccess (_timePass / _timeNeed);

        }

        private void Update()
        {
            if (!_isFinished)
            {
                if (drag.isDragging && Input.GetMouseButton(0))
                {
                    //如果触发点在玻璃棒上
                    if (col.OverlapPoint(drag.triggerPos.position))
                    {
                        if (!_isRorating)
                        {
                            _isRorating = true;


                            // The voice-over and progress bar appear only on the first stir, not
                            // on each restart.
                            if(!_isPlayedVO){
                                
                                _isPlayedVO = true;
                                pb.gameObject.SetActive(true);
                                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Keep stirring until its nice and smooth.mp3"),1f,0f);
                            }

                            // Two linear half-second half turns make one full turn per second,
                            // looped forever with -1 until killed.
                            _seq = DOTween.Sequence();
                            _seq.Append(ball.DORotate(new Vector3(0f, 0f, 180f), 0.5f).SetEase(Ease.Linear));
                            _seq.Append(ball.DORotate(new Vector3(0f, 0f, 360f), 0.5f).SetEase(Ease.Linear));
                            _seq.SetLoops(-1);

                            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"),1f,true);

                            PlayWaterParticles(transform, asset.transform.position);
                        }

                        _timePass += Time.deltaTime;
                        checkProccess ();

                        if (_timePass >= _timeNeed)
                        {
                            _isFinished = true;
                        }
                    }
                    else if (_isRorating)
                    {
                        _isRorating = false;

                        ball.rotation = new Quaternion();
                        _seq.Kill(false);
                        ball.DOKill(false);

                        StopWaterParticles(transform);

                        AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
                    }
                }
                else
                {
                    if (_isRorating)
                    {
                        _isRorating = false;

                        ball.rotation = new Quaternion();
                        _seq.Kill(false);
                        ball.DOKill(false);

                        AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));

                        StopWaterParticles(transform);
                    }
                }
            }
            else if (_isRorating)
            {
                // Reached on the frame after stirring time runs out while still spinning. Since it
                // clears _isRorating and _isFinished stays true, this finish runs once.
                _isRorating = false;

                ball.rotation = new Quaternion();
                _seq.Kill(false);
                ball.DOKill(false);

                StopWaterParticles(transform);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"),1f,0f);


                DisableDragAndCollider (drag.gameObject);
                ExitScene(drag.gameObject, Direction.Right);
                ShowNextButton();
            }
        }

        protected override void OnNextButtonClick()
        {
            GoStep (4);
        }
    }
}

/*
 * Runs the mixing step: pressing the machine button lights the fire, lowers the arm and makes it
 * draggable. While the agitator is on, a repeating Mix call advances a shared timer. That timer
 * drives the ingredients fading out, the mixture fading in, the staged mixture image and the
 * progress bar. When the timer reaches its maximum, mixing stops on its own, the arm leaves upward
 * and the next button appears. Turning the agitator off only pauses the timer, so turning it on
 * again resumes from the same point.
 */
using UnityEngine;
using DG.Tweening;

namespace CandyRing
{
    public class Step3 : StepBaseCandyRing
    {
        public GameObject machineButton;
        public GameObject fire;
        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public GameObject ingredients;

        public ProccessBar proccessBar;

        /// <summary>
        /// Seconds of mixing so far; it grows by mixRate on each Mix call and is not reset in this
        /// class, so it carries over between agitator on/off cycles.
        /// </summary>
        private float mixTime;
        /// <summary>
        /// Both the interval of the repeating Mix call and the amount added to mixTime per call, so
        /// mixTime tracks seconds of agitation.
        /// </summary>
        private const float mixRate = 0.1f;
        private const float maxMixTime = 8f;
        /// <summary>
        /// The 8 seconds split into three equal stages of about 2.67 s; a stage index of 3 or more
        /// ends mixing.
        /// </summary>
        private const int maxMixStep = 3;

        protected override void Start()
        {
            base.Start();
            Init();

            EnableTouchAndCollider(machineButton);

            // Only the button is touchable at first; the finger hint bobs over it until it is
            // pressed.
            FingerScript.doUpdownFinger(finger.transform, machineButton.transform.position);

            ScheduleManager.Schedule(() =>
            {
            }, mixRate, false);
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {
            Debug.Log("OnClickSingle: " + go.name);
            switch (go.name)
            {
                case "button":
                    DisableTouchAndCollider(go);

                    {
                        // 播放开关门的声音
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open Close Door.mp3", true), 1.0f);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Kids Laughing 2.mp3", true), 1.0f);
                        fire.SetActive(true);

                        Vector3 pos = arm.transform.position;
                        // Keeps the arm's x, sets y to 2.5 and z to 0 over enterTime; the arm
                        // becomes draggable right away, not when the tween ends.
                        arm.transform.DOMove(new Vector3(pos.x, 2.5f, 0f), enterTime);

                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3", true), 1.0f);

                        EnableDragAndCollider(arm);
                        FingerScript.HideFinger();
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
                case "button":
                    break;
                default:
                    break;
            }
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "button":
                    break;
                default:
                    break;
            }
        }

        void Mix()
        {
            mixTime += mixRate;

            // Integer truncation: mixTime 1.0 gives 1.0 / 2.667 = 0.375, stage 0; mixTime 4.0
            // gives 1.5, stage 1; mixTime 8.0 gives 3, which ends mixing.
            int mixStep = (int)(mixTime / (maxMixTime / maxMixStep));
            string sugarPath = "1candy_ring_cut/3/" + "mix" + gameInstance.sugarName + "_";
            string sugarExtension = ".png";
            Debug.Log("step " + mixStep + " in " + maxMixStep);
            if (mixStep == 0)
            {
                // Fraction of the first stage done; at mixTime 1.0 it is 0.375, so ingredients get
                // alpha 0.625 and the mixture 0.375, a crossfade.
                float process = mixTime / (maxMixTime / maxMixStep);

                // 逐渐消失
                for (int i = 0; i < ingredients.transform.childCount; i++)
                {
                    GameObject ing = ingredients.transform.GetChild(i).gameObject;
                    if (ing.GetComponent<SpriteRenderer>() != null)
                    {
                        ing.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1 - process);
                    }
                }

                mixture.SetActive(true);
                mixture.GetComponent<SpriteRenderer>().enabled = true;
                mixture.GetComponent<DynamicAsset>().url = sugarPath + mixStep + sugarExtension;
                // 逐渐出现
                mixture.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, process);
            }
            else if (mixStep >= maxMixStep)
            {
                // The string must match this method's name, or the repeating call keeps running.
                CancelInvoke("Mix");
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3", true));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3", true));
                ShowNextButton();

                DisableDragAndCollider(arm);
                ExitScene(arm, Direction.Top);
            }
            else
            {
                // Stages 1 and 2 hand the mixture, the stage number and the path parts built from
                // gameInstance.sugarName to the inherited Mix overload.
                Mix(mixture, mixStep, sugarPath, sugarExtension);
            }

            // Overall progress across all 8 s; mixTime 4.0 sets the bar to 0.5.
            proccessBar.SetProccess(mixTime / maxMixTime);
        }

        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");
            // 播放混合液体的声音
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3", true));

            ball.GetComponent<RotationAction>().enabled = true;

            // The first Mix runs immediately, then every 0.1 s until CancelInvoke.
            InvokeRepeating("Mix", 0f, mixRate);

            PlayWaterParticles(arm.transform, ball.transform.position);
        }

        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3", true));

            ball.GetComponent<RotationAction>().enabled = false;

            // Only pauses mixing; mixTime keeps its value for the next OnAgitatorOn.
            CancelInvoke("Mix");

            StopWaterParticles(arm.transform);
        }

        protected override void OnNextButtonClick()
        {
            GoStep(4);
        }
    }
}

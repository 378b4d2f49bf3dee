/*
 * Heats and mixes the pot. Tapping the button lights the fire and lowers the arm, which becomes
 * draggable, and OnAgitatorOn and OnAgitatorOff start and pause a repeating Mix tick. Each tick
 * advances mixTime, moves the mixture sprite through six frames via the base Mix helper, and
 * updates the progress bar. Pausing keeps mixTime, so mixing resumes where it stopped, and
 * reaching frame six ends the step with the next button.
 */
using UnityEngine;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step6 : StepBaseChocolateBar
    {
        public GameObject machineButton;
        public GameObject fire;
        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public GameObject ingredients;

        public ProccessBar proccessBar;

        float mixTime = 0f;
        /// <summary>
        /// Seconds between Mix ticks. It is also the amount mixTime grows per tick, so mixTime
        /// tracks seconds of active mixing.
        /// </summary>
        const float mixRate = 0.1f;
        const float maxMixTime = 8.0f;
        const int maxMixStep = 6;
        // Use this for initialization
        protected override void Start()
        {
            base.Start();

            // At first only the machine button is interactive, with a finger hint over it.
            EnableTouchAndCollider(machineButton);

            FingerScript.doUpdownFinger(finger.transform, machineButton.transform.position);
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
                    // Disabling the button first stops it from replaying the fire and arm
                    // animation.
                    DisableTouchAndCollider(go);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open Close Door.mp3"));
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Great.mp3"));
                    fire.SetActive(true);

                    var t_Pos = arm.transform.position;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                    // The arm keeps its x and moves to y 2.5 over the shared enterTime. It becomes
                    // draggable immediately, not after it arrives.
                    arm.transform.DOMove(new Vector3(t_Pos.x, 2.5f, 0), enterTime);
                    EnableDragAndCollider(arm);

                    FingerScript.HideFinger(finger);
                    break;
                case "lemon":
                    break;
            }
        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "lemon":
                    break;

            }
        }
        protected override void OnEndDragAction(SpriteDrag drag)
        {
            switch (drag.gameObject.name)
            {
                case "lemon":

                    break;
                case "glucose_syrup":
                    break;
            }
        }

        void Mix()
        {
            mixTime += mixRate;
            // Each frame lasts 8 / 6 ≈ 1.333 s. Example: mixTime 2.0 gives 2.0 / 1.333 = 1.5,
            // truncated to frame 1, and mixTime 4.0 gives frame 3.
            int t_step = (int)(mixTime / (maxMixTime / maxMixStep));
            string t_PrexUrl = "4chocolate_bar_cut/5-9/mix1_";
            string endUrl = ".png";
            Debug.Log("step " + t_step + " in " + maxMixStep);
            // Ends when the index reaches 6, after 8 s, with the bar full.
            if (t_step >= maxMixStep)
            {
                CancelInvoke("Mix");
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
                ShowNextButton();
                DisableDragAndCollider(arm);
                ExitScene(arm, Direction.Top);
            }
            else
            {
                Mix(mixture, t_step, t_PrexUrl, endUrl);
            }

            // Runs on every tick, including the last, so the bar ends at mixTime / 8, about 1.
            proccessBar.SetProccess(mixTime / maxMixTime);
        }
        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");
            ball.GetComponent<RotationAction>().enabled = true;
            // The string must match the method name. There is no delay before the first tick.
            InvokeRepeating("Mix", 0, mixRate);
            PlayWaterParticles(arm.transform, ball.transform.position);
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"),loop:false);
        }
        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            ball.GetComponent<RotationAction>().enabled = false;
            CancelInvoke("Mix");
            StopWaterParticles(arm.transform);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
        }
        protected override void OnNextButtonClick()
        {
            // Stops a track by its path before moving to step 7.
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"));
            GoStep(7);
        }
    }
}

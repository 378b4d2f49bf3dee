/*
 * Runs the peanut-mixing step: the arm is lowered and made draggable, and while its agitator is
 * on, a repeating Mix call advances the bowl image and the progress bar. OnAgitatorOn and
 * OnAgitatorOff start and pause that repeat. mixTime is kept across pauses, and when the step
 * count passes maxMixStep, the arm exits and the next button appears.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

namespace ChocolateBar
{
    public class Step4 : StepBaseChocolateBar
    {

        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public ProccessBar proccessBar;
        float mixTime = 0f;
        const float mixRate = 0.1f;
        const float maxMixTime = 8f;
        /// <summary>
        /// Image step length is 8 / 5 = 1.6 s of agitator time.
        /// </summary>
        const int maxMixStep = 5;

        protected override void Start()
        {
            base.Start();

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            var oriPos = arm.transform.position;
            arm.transform.DOMove(new Vector3(oriPos.x, 2.5f, 0f), enterTime);

            EnableDragAndCollider(arm);
        }

        void Update()
        {

        }

        void Mix()
        {
            mixTime += mixRate;
            // At mixTime 0.1 the step is 1; at 1.6 it is 2. Once mixTime reaches 9.6 the step is
            // 6, which ends mixing after about 96 ticks.
            int step = (int)(mixTime / (maxMixTime / maxMixStep)) + 1;

            string bowlPrefix = "4chocolate_bar_cut/3-4/bowl_peanuts";
            string suffix = ".png";

            Debug.Log("step " + step + " in " + maxMixStep);

            if (step > maxMixStep)
            {
                CancelInvoke("Mix");
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Punch.mp3"));

                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Sweet.mp3"));

                DisableDragAndCollider(arm);
                ExitScene(arm, Direction.Top);

                ShowNextButton();
            }
            else
            {
                // Forwards the current step with the bowl image prefix and suffix to the base Mix
                // overload.
                Mix(mixture, step, bowlPrefix, suffix);
            }

            proccessBar.SetProccess(mixTime / maxMixTime);
        }

        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");
            ball.GetComponent<RotationAction>().enabled = true;
            // Mix is invoked by name every 0.1 s; renaming the method breaks this call.
            InvokeRepeating("Mix", 0f, mixRate);

            PlayPeanutsParticles(arm.transform, ball.transform.position);

            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Punch.mp3"), 1f, true);
        }

        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            ball.GetComponent<RotationAction>().enabled = false;
            // Only pauses the repeat; mixTime is not reset.
            CancelInvoke("Mix");
            StopWaterParticles(arm.transform);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Punch.mp3"));
        }

        protected override void OnNextButtonClick()
        {
            GoStep(5);
        }
    }
}

/*
 * Drives the mixing step: the arm lowers and becomes draggable. While the agitator is on, a
 * repeating Mix call advances a timer, swaps the mixture frame and fills the progress bar.
 * OnAgitatorOn and OnAgitatorOff start and cancel that repeat. mixTime is not reset between them,
 * so switching the agitator back on resumes from where it stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step20 : StepBaseChocolateBar
    {
        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public ProccessBar proccessBar;
        private float mixTime;
        private const float mixRate = 0.1f;
        private const float maxMixTime = 8;
        private const int maxMixStep = 6;
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"), 1, 0);
            var pos = arm.transform.position;
            arm.transform.DOMove(new Vector3(pos.x, 2.5f, 0), enterTime);
            EnableDragAndCollider(arm);
        }

        // Update is called once per frame
        void Update()
        {

        }

        void Mix()
        {
            // One 0.1 tick runs every 0.1 seconds, so about 80 ticks, roughly 8 seconds of
            // agitation in total, finish the mix.
            mixTime += mixRate;
            // Each frame covers maxMixTime/maxMixStep = 8/6 ≈ 1.33 units, so frames 0..5 are shown
            // and the step ends once ix reaches 6, at mixTime 8.
            int ix = (int)(mixTime/ (maxMixTime/maxMixStep));
            string prefix = "4chocolate_bar_cut/20-23/plate2_sauce";
            string suffix = ".png";
            Debug.Log("step "+ix+" in "+maxMixStep);
            // On completion, the repeat is cancelled, the mixing loop stops and the arm is sent
            // off the top of the screen.
            if (ix >= maxMixStep)
            {
                CancelInvoke("Mix");
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"), 1, 0);
                ShowNextButton();
                DisableDragAndCollider(arm);
                ExitScene(arm, Direction.Top);
            }
            else
            {
                Mix(mixture, ix, prefix, suffix);
            }
            // This runs on both branches, so the bar reaches about 1 on the final tick.
            proccessBar.SetProccess(mixTime / maxMixTime);
        }

        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"), 1, true);
            ball.GetComponent<RotationAction>().enabled = true;
            // A zero delay makes the first Mix call run at once.
            InvokeRepeating("Mix", 0, mixRate);
        }

        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
            ball.GetComponent<RotationAction>().enabled = false;
            CancelInvoke("Mix");
        }

        protected override void OnNextButtonClick()
        {
            GoStep(21);
        }
    }
}

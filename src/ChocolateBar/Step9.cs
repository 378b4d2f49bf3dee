/*
 * A second heat-and-mix stage, like Step6 but with the mix2_ frame set and a cross-fade from the
 * raw ingredients into the mixture during the first frame. The button lights the fire and lowers a
 * draggable arm, and OnAgitatorOn and OnAgitatorOff start and pause a Mix tick every 0.1 s.
 * mixTime survives pauses and the progress bar follows mixTime / 8. Once six frames have passed,
 * the arm leaves and the next button leads to step 10.
 */
using UnityEngine;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step9 : StepBaseChocolateBar
    {
        public GameObject machineButton;
        public GameObject fire;
        public GameObject arm;
        public GameObject ball;
        public GameObject mixture;
        public GameObject ingredients;

        public ProccessBar proccessBar;

        float mixTime = 0f;
        const float mixRate = 0.1f;
        const float maxMixTime = 8.0f;
        const int maxMixStep = 6;
        string sugarName = "3";

        protected override void Start()
        {
            base.Start();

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
                    FingerScript.HideFinger(finger);
                    fire.SetActive(true);
                    DisableTouchAndCollider(go);

                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                    var t_Pos = arm.transform.position;

                    arm.transform.DOMove(new Vector3(t_Pos.x, 2.5f, 0), enterTime);
                    EnableDragAndCollider(arm);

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
            // Each frame lasts 8 / 6 ≈ 1.333 s. For example, mixTime 3.0 gives 2.25, which
            // truncates to frame 2.
            int t_step = (int)(mixTime / (maxMixTime / maxMixStep));
            string t_PrexUrl = "4chocolate_bar_cut/5-9/mix2_";
            string endUrl = ".png";
            Debug.Log("step " + t_step + " in " + maxMixStep);
            if (t_step == 0)
            {
                // The fraction of the first frame elapsed, from 0 to just under 1. Example:
                // mixTime 0.4 gives 0.3, so the ingredients draw at alpha 0.7 and the mixture at
                // 0.3.
                float t_Percent = mixTime / (maxMixTime / maxMixStep);

                for (int i = 0; i < ingredients.transform.childCount; i++)
                {
                    var t_go = ingredients.transform.GetChild(i).gameObject;
                    // Children without a SpriteRenderer are skipped.
                    if (t_go.GetComponent<SpriteRenderer>() != null)
                    {
                        t_go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1f - t_Percent);
                    }
                }

                mixture.SetActive(true);
                mixture.GetComponent<SpriteRenderer>().enabled = true;
                // Frame 0 is loaded here directly through DynamicAsset's url, rather than through
                // the base Mix helper, so its alpha can be set alongside it.
                mixture.GetComponent<DynamicAsset>().url = t_PrexUrl + t_step + endUrl;
                mixture.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, t_Percent);
            }
            else if (t_step >= maxMixStep)
            {
                // Ends mixing: stops the tick and the mixing sound, shows the next button, and
                // sends the arm off the top.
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

            // Updated on every branch, so the bar also moves during the cross-fade.
            proccessBar.SetProccess(mixTime / maxMixTime);
        }
        public void OnAgitatorOn()
        {
            Debug.Log("OnAgitatorOn");

            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"),loop:false);
            ball.GetComponent<RotationAction>().enabled = true;
            // The first tick runs immediately. It then repeats every mixRate seconds until
            // OnAgitatorOff or the end branch cancels it.
            InvokeRepeating("Mix", 0, mixRate);
        }
        public void OnAgitatorOff()
        {
            Debug.Log("OnAgitatorOff");
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Liquid mixing.mp3"));
            ball.GetComponent<RotationAction>().enabled = false;
            CancelInvoke("Mix");
            StopWaterParticles(arm.transform);
        }

        protected override void OnNextButtonClick()
        {
            GoStep(10);
        }
    }
}

/*
 * Runs a freezing-machine step that has a timing target. The player closes the door, which enables
 * the start button. Starting the machine calls Progressing every 0.1 seconds to raise a slider.
 * Stopping it opens the door and lowers the mold. Stopping while the slider is at least 0.7 and
 * below 0.85 counts as success and shows the next button. Stopping later, or letting the slider
 * reach 1, counts as failure, and ResetOriData followed by Comeout restarts the attempt. The
 * door's starting sprite path is saved so a retry can undo the frozen look.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step21 : StepBaseChocolateBar
    {
        public GameObject mold;
        public GameObject machineDoor;
        public GameObject machineBtn;
        public GameObject freeze;
        public GameObject progress;
        public GameObject statesOk;
        private int bowlIndex = 1;
        private string sugarName = "4";
        private string ringName = "3";
        private bool machingWorking;
        private Vector3 machineDoorOpenPos;
        /// <summary>
        /// This is the mold's default resting spot. GetMoldFromMachine returns the mold to this y,
        /// and PutMoldToMachine overwrites it with the mold's actual position.
        /// </summary>
        private Vector3 moldOriPos = new Vector3(0, -2.6f, 0);
        private bool frozenSuccess;
        private bool playSuccess;
        private bool playWarning;
        private string machineDoorUrl;
        void Start()
        {
            base.Start();
            // The path is saved once here so ResetOriData can restore the door sprite after a
            // failed attempt has swapped it.
            machineDoorUrl = machineDoor.GetComponent<DynamicAsset>().url;
            EnableTouchAndCollider(machineDoor);
            FingerScript.doUpdownFinger(finger.transform, new Vector3(machineBtn.transform.position.x, 1.2f, 0));
        }

        protected override void Comeout()
        {
            base.Comeout();
            EnableTouchAndCollider(machineDoor);
            progress.GetComponent<Slider>().value = 0;
            // Comeout runs again on every retry; removing before adding keeps one subscription.
            _nextButtonClick -= nextButtonClick;
            _nextButtonClick += nextButtonClick;
        }

        protected override void ResetOriData(GameObject go)
        {
            base.ResetOriData(go);
            frozenSuccess = false;
            playSuccess = false;
            playWarning = false;
            machingWorking = false;
            statesOk.SetActive(false);
            freeze.SetActive(false);
            machineDoor.GetComponent<DynamicAsset>().url = machineDoorUrl;
        }

        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {
            Debug.Log("go.name: " + go.name);
            switch (go.name)
            {
                case "MachineStartBtn":
                    {
                        // The button is disabled on every press. Progressing re-enables it only
                        // once the slider reaches 0.7, so the player cannot stop the machine
                        // before the success window.
                        DisableTouchAndCollider(machineBtn);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Press keyboard.mp3"), 1, 0);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Sweet.mp3"), 1, 0);
                        if (machingWorking)
                        {
                            StopMachine();
                        }
                        else
                        {
                            StartMachine();
                            FingerScript.HideFinger(finger);
                        }
                    }
                    break;
                case "MachineDoor":
                    {
                        CloseMachineDoor();
                        FingerScript.HideFinger(finger);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3"), 1, 0);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"), 1, 0);
                    }
                    break;
            }
        }

        void PutMoldToMachine()
        {
            moldOriPos = mold.transform.position;
            var s = DOTween.Sequence();
            s.AppendInterval(1);
            // OnComplete is attached to the whole sequence, so it fires after both the 1 second
            // wait and the 1 second rise.
            s.Append(mold.transform.DOMoveY(0.5f, 1)).OnComplete(() =>
            {
                var btnPos = machineBtn.transform.TransformPoint(Vector3.zero);
                // The finger hovers 2 units above the button's world position.
                btnPos = new Vector3(btnPos.x, btnPos.y + 2, 0);
                EnableTouchAndCollider(machineDoor);
                FingerScript.doUpdownFinger(finger.transform, btnPos);
            });
        }

        void GetMoldFromMachine()
        {
            var s = DOTween.Sequence();
            s.AppendInterval(0.2f);
            s.Append(mold.transform.DOMoveY(moldOriPos.y, 1));
            // The branch reads frozenSuccess as Progressing last set it before the machine
            // stopped.
            s.AppendCallback(() =>
            {
                if (frozenSuccess)
                {
                    ShowNextButton();
                    PlayFreezeSuccessParticles(mold.transform);
                }
                else
                {
                    ResetOriData(gameObject);
                    Comeout();
                }
            });
        }

        void CloseMachineDoor()
        {
            DisableTouchAndCollider(machineDoor);
            // This records where the open door sits, and OpenMachineDoor slides the door back to
            // this x, so the door must be closed before it is opened.
            machineDoorOpenPos = machineDoor.transform.position;
            machineDoor.transform.DOMoveX(0, 1).OnComplete(() =>
            {
                EnableTouchAndCollider(machineBtn);
                Vector3 fingerPos = machineBtn.transform.TransformPoint(Vector3.zero);
                FingerScript.doUpdownFinger(finger.transform, fingerPos);
            });
        }

        void OpenMachineDoor()
        {
            DisableTouchAndCollider(machineBtn);
            // This stops the alarm as a sound effect; StopMachine has already stopped it as music.
            AudioManager.Instance.StopSoundEffect(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3"), 1, 0);
            if(frozenSuccess)
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"), 1, 0);
            machineDoor.transform.DOMoveX(machineDoorOpenPos.x, 1).OnComplete(() =>
            {
                GetMoldFromMachine();
            });
        }

        /// <summary>
        /// Each tick adds 0.01. After the 1 second start delay, the slider reaches 0.7 after about
        /// 70 ticks (7 seconds), 0.85 after about 85 and 1 after about 100. The bands are checked
        /// from the top down, so each tick applies only the highest band reached.
        /// </summary>
        void Progressing()
        {
            Debug.Log("Progressing");
            progress.GetComponent<Slider>().value += 0.01f;
            float v = progress.GetComponent<Slider>().value;
            if(v >= 1)
            {
                // Reaching 1 stops the machine on its own and counts as a failure.
                frozenSuccess = false;
                StopMachine();
            }
            else if(v >= 0.85f)
            {
                // The warning and cracking sounds play once per attempt. The door sprite, freeze
                // overlay and failure flag are reapplied on every later tick.
                if(!playWarning)
                {
                    playWarning = true;
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"), 1, true);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ice craking.mp3"), 1, 0);
                }
                 
                machineDoor.GetComponent<DynamicAsset>().url = "icecream_cut/18/door2.png";
                freeze.SetActive(true);
                frozenSuccess = false;
            }
            else if(v >= 0.7f)
            {
                // These calls repeat on every tick in this band; playSuccess limits the sounds to
                // one play per attempt.
                UIManager.instance.UnlockScreen();
                statesOk.SetActive(true);
                EnableTouchAndCollider(machineBtn);
                frozenSuccess = true;
                if(!playSuccess)
                {
                    playSuccess = true;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"), 1, 0);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"), 1, 0);
                }
            }
        }

        void StartMachine()
        {
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"), 1, true);
            machingWorking = true;
            machineBtn.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/20-23/btn_off.png";
            progress.GetComponent<Slider>().value = 0;
            // The first Progressing call comes 1 second after start, and later calls follow every
            // 0.1 seconds.
            InvokeRepeating("Progressing", 1, 0.1f);
        }

        void StopMachine()
        {
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"));
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"));
            machingWorking = false;
            machineBtn.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/20-23/btn_on.png";
            // Cancelling the repeat before the door opens keeps frozenSuccess at its last value.
            CancelInvoke("Progressing");
            OpenMachineDoor();
        }

        protected virtual void nextButtonClick()
        {
            GoStep(22);
        }
    }
}

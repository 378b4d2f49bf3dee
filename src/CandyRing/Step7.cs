/*
 * Runs the freezing step: the player closes the machine door, starts the machine, and must stop it
 * while the progress bar sits between 0.7 and 0.85. Start and Comeout load the chosen mold, syrup
 * and ring sprites, and ResetOriData clears the round's flags. Pressing the button starts
 * Progressing on a repeating timer, which sets frozenSuccess as the bar moves through its bands.
 * StopMachine cancels the timer and opens the door, and the door's tween then brings the mold back
 * out. A good freeze shows the next button; a failed one resets and reloads the step.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace CandyRing
{
    public class Step7 : StepBaseCandyRing
    {
        public GameObject mold;

        public GameObject machineDoor;
        public GameObject machineBtn;
        public GameObject freeze;
        public GameObject[] waterInBowl;
        public GameObject[] rings;
        public GameObject progress;
        public GameObject statesOk;

        /// <summary>
        /// Where the mold returns to after the machine; it changes only if PutMoldToMachine has
        /// run.
        /// </summary>
        Vector3 moldOriPos = new Vector3(0, -2.6f, 0);
        bool machingWorking;

        /// <summary>
        /// Set by CloseMachineDoor and read by OpenMachineDoor to slide the door back.
        /// </summary>
        Vector3 machineDoorOpenPos;
        bool frozenSuccess;
        bool playSuccess;
        bool playWarning;
        string machineDoorUrl;

        protected override void Start()
        {
            base.Start();
            // Cached before any change so ResetOriData can undo the frozen-door sprite set by
            // Progressing.
            machineDoorUrl = machineDoor.GetComponent<DynamicAsset>().url;
            Init();
            EnableTouchAndCollider(machineDoor);

            SetMenuItem(MenuUI.Ingredient.candies30g);
            FingerScript.doUpdownFinger(finger.transform, new Vector3(machineBtn.transform.position.x, 2, 0));
        }

        protected override void Comeout()
        {
            base.Comeout();

            Init();
            EnableTouchAndCollider(machineDoor);

            // The material loop below loads one material per bowl piece, named with a 1-based
            // suffix, and sets it on both the renderer and the mask.
            mold.GetComponent<DynamicAsset>().url = "1candy_ring_cut/5/" + gameInstance.iceMoldName + ".png";
            string url = "1candy_ring_cut/5/colour" + gameInstance.sugarName + ".png";

            for (int i = 0; i < waterInBowl.Length; i++)
            {
                waterInBowl[i].GetComponent<DynamicAsset>().url = url;
                Material mat = (Material)Resources.Load("image/1candy_ring_cut/5/mold" + gameInstance.iceMoldName + "_" + (i + 1));
                waterInBowl[i].GetComponent<SpriteRenderer>().material = mat;
                waterInBowl[i].GetComponent<SpriteMask>().maskMaterials[0] = mat;
            }

            for (int i = 0; i < rings.Length; i++)
            {
                // ringName needs at least as many entries as rings.
                rings[i].GetComponent<DynamicAsset>().url = gameInstance.RingUrl(gameInstance.ringName[i]);
            }

            progress.GetComponent<Slider>().value = 0;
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

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Picks the action from the clicked object's name; other names do nothing.
        /// </summary>
        public void OnClickSingle(GameObject go)
        {
            Debug.Log("go.name: " + go.name);

            switch (go.name)
            {
                case "MachineStartBtn":
                    // The button stays disabled until Progressing reaches 0.7 or a reset
                    // re-enables it, so it cannot be pressed again before the bar reaches the
                    // success band.
                    DisableTouchAndCollider(machineBtn);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Press keyboard.mp3"));
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Sweet.mp3"));
                    if (machingWorking)
                    {
                        StopMachine();
                    }
                    else
                    {
                        StartMachine();
                        FingerScript.HideFinger(finger);
                    }
                    break;

                case "MachineDoor":
                    CloseMachineDoor();
                    FingerScript.HideFinger(finger);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3"));
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"));
                    break;
            }

        }

        /// <summary>
        /// Waits 1 s, raises the mold to y = 0.5, then enables the door and points the finger 2
        /// units above the button.
        /// </summary>
        private void PutMoldToMachine()
        {
            moldOriPos = mold.transform.position;

            Sequence s = DOTween.Sequence();
            s.AppendInterval(1f);
            s.Append(mold.transform.DOMoveY(0.5f, 1)).OnComplete(delegate ()
            {
                Vector3 pos = machineBtn.transform.TransformPoint(Vector3.zero);
                pos = new Vector3(pos.x, pos.y + 2, 0);

                EnableTouchAndCollider(machineDoor);
                FingerScript.doUpdownFinger(finger.transform, pos);
            });
        }

        /// <summary>
        /// Lowers the mold back to moldOriPos.y. On a failed freeze, ResetOriData and Comeout
        /// rebuild the step for another try.
        /// </summary>
        private void GetMoldFromMachine()
        {
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.2f);
            s.Append(mold.transform.DOMoveY(moldOriPos.y, 1));
            s.AppendCallback(delegate ()
            {
                if (frozenSuccess)
                {
                    PlayFreezeSuccessParticles(mold.transform);
                    ShowNextButton();
                }
                else
                {
                    ResetOriData(this.gameObject);
                    Comeout();
                }
            });

        }

        /// <summary>
        /// Records the open position before moving the door, then slides it to x = 0. After that
        /// the button is enabled and the finger points at it.
        /// </summary>
        private void CloseMachineDoor()
        {
            DisableTouchAndCollider(machineDoor);
            machineDoorOpenPos = machineDoor.transform.position;

            machineDoor.transform.DOMoveX(0f, 1).OnComplete(delegate ()
            {
                EnableTouchAndCollider(machineBtn);

                Vector3 pos = machineBtn.transform.TransformPoint(Vector3.zero);
                FingerScript.doUpdownFinger(finger.transform, pos);
            });
        }

        /// <summary>
        /// The door tween's completion drives GetMoldFromMachine, so the mold leaves only after the
        /// door is fully open.
        /// </summary>
        private void OpenMachineDoor()
        {
            DisableTouchAndCollider(machineBtn);
            AudioManager.Instance.StopSoundEffect(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Open and close door.mp3"));
            if (frozenSuccess)
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Good job.mp3"));
            }
            machineDoor.transform.DOMoveX(machineDoorOpenPos.x, 1).OnComplete(delegate ()
            {
                GetMoldFromMachine();
            });
        }

        /// <summary>
        /// Called every 0.1 s after a 1 s delay, adding 0.01 per tick. The bar reaches 0.7 after
        /// about 70 ticks (about 8 s after the press). The 0.7–0.85 band lasts about 15 ticks (1.5
        /// s), and 1 is reached after about 100 ticks.
        /// </summary>
        private void Progressing()
        {
            Debug.Log("Progressing");

            progress.GetComponent<Slider>().value += 0.01f;
            float value = progress.GetComponent<Slider>().value;

            // At 1 or above, StopMachine runs on its own with frozenSuccess false, so the reset
            // path in GetMoldFromMachine follows.
            if (value >= 1)
            {
                frozenSuccess = false;
                StopMachine();
            }
            else if (value >= 0.85f)
            {
                if (!playWarning)
                {
                    playWarning = true;
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"), 1, true);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ice craking.mp3"));
                }

                machineDoor.GetComponent<DynamicAsset>().url = "icecream_cut/18/door2.png";
                freeze.SetActive(true);

                for (int i = 0; i < waterInBowl.Length; i++)
                {
                    waterInBowl[i].SetActive(false);
                }

                frozenSuccess = false;
            }
            else if (value >= 0.7f)
            {
                UIManager.instance.UnlockScreen();
                statesOk.SetActive(true);
                EnableTouchAndCollider(machineBtn);

                frozenSuccess = true;

                waterInBowl[0].GetComponent<DynamicAsset>().url = "UNICORN/4/ice/ice" + gameInstance.iceMoldName + "_1.png";
                waterInBowl[1].GetComponent<DynamicAsset>().url = "UNICORN/4/ice/ice" + gameInstance.iceMoldName + "_3.png";
                waterInBowl[2].GetComponent<DynamicAsset>().url = "UNICORN/4/ice/ice" + gameInstance.iceMoldName + "_4.png";
                waterInBowl[3].GetComponent<DynamicAsset>().url = "UNICORN/4/ice/ice" + gameInstance.iceMoldName + "_2.png";

                if (!playSuccess)
                {
                    playSuccess = true;
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ding.mp3"));
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"));
                }
            }
        }
        private void StartMachine()
        {
            AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"), 1, true);

            machingWorking = true;
            machineBtn.GetComponent<DynamicAsset>().url = "icecream_cut/18/off.png";
            // The bar is zeroed before the timer starts, so each run measures from the start.
            progress.GetComponent<Slider>().value = 0;
            // Invoked by method name, so renaming Progressing breaks both this call and the
            // CancelInvoke in StopMachine.
            InvokeRepeating("Progressing", 1, 0.1f);
        }

        private void StopMachine()
        {
            // Both looping tracks started as music are stopped here.
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Freezer running.mp3"));
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Digital alarm clock warning.mp3"));

            machingWorking = false;
            machineBtn.GetComponent<DynamicAsset>().url = "icecream_cut/18/on1.png";
            // The timer must stop before OpenMachineDoor so that Progressing cannot change
            // frozenSuccess while the door opens.
            CancelInvoke("Progressing");
            OpenMachineDoor();
        }

        protected override void OnNextButtonClick()
        {
            GoStep(8);
        }

    }
}

/*
 * Fills the four cavities of the chosen mold with colored liquid as the player drags a pipe over
 * them. On comeout, the bowl, the cavity sprites, their materials and sprite masks, the pipe and
 * its falling-water frames are all chosen from the sugar and mold names set by earlier steps. When
 * the falling water hits a cavity, OnWaterFall starts a two-second fade-in of that cavity with the
 * pipe locked. Afterwards the pipe returns to where it stood after sliding in. A cavity counts as
 * full once visible at alpha 0.99 or more; when all are full, the pipe leaves and the next button
 * appears.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace CandyRing
{
    /// <summary>
    /// 冰棍盒
    /// </summary>
    public class Step5 : StepBaseCandyRing
    {
        public GameObject bowl;
        public GameObject waterPiple;

        public GameObject[] waterInBowl;
        /// <summary>
        /// One row per mold shape (five), indexed by mold name minus one, and one column per cavity
        /// in waterInBowl order; each Rect becomes a SpriteMask size. Step6 reads the same table to
        /// rebuild this scene.
        /// </summary>
        public static Rect[,] maskRect = new Rect[,]
        {
            {
                new Rect(-0.84f, -0.46f, 1.46f, 0.65f),
                new Rect(-0.94f, -0.24f, 1.49f, 0.69f),
                new Rect(-0.8f, -0.27f, 1.49f, 0.69f),
                new Rect(-0.84f, -0.34f, 1.46f, 0.65f)
            },
            {
                new Rect(-0.84f, -0.46f, 1.5f, 0.64f),
                new Rect(-0.98f, -0.34f, 1.65f, 0.72f),
                new Rect(-0.97f, -0.34f, 1.65f, 0.72f),
                new Rect(-0.99f, -0.32f, 1.5f, 0.64f)
            },
            {
                new Rect(-0.83f, -0.5f, 1.49f, 0.74f),
                new Rect(-0.91f, -0.3f, 1.52f, 0.78f),
                new Rect(-0.89f, -0.33f, 1.56f, 0.78f),
                new Rect(-0.92f, -0.38f, 1.46f, 0.72f)
            },
            {
                new Rect(-0.92f, 0.27f, 1.49f, -0.78f),
                new Rect(-0.96f, -0.39f, 1.49f, 0.78f),
                new Rect(0.67f, -0.39f, -1.49f, 0.78f),
                new Rect(0.61f, 0.42f, -1.49f, -0.78f)
            },
            {
                new Rect(-0.65f, -0.51f, 1.3f, 0.81f),
                new Rect(-0.91f, -0.42f, 1.44f, 1f),
                new Rect(-0.88f, -0.42f, 1.43f, 0.96f),
                new Rect(-0.86f, -0.38f, 1.3f, 0.81f)
            }
        };

        /// <summary>
        /// Pipe position once its slide-in finishes; after each filled cavity the pipe moves back
        /// here.
        /// </summary>
        Vector3 waterPipleOriPostion;
        /// <summary>
        /// True while the bubbling sound has been started, so repeated pours do not start it again.
        /// </summary>
        bool playingWater;

        protected override void Start()
        {
            base.Start();
            Init();

            AddDragActions(waterPiple);
        }

        protected override void Comeout()
        {
            base.Comeout();
            Init();

            bowl.GetComponent<DynamicAsset>().url = "1candy_ring_cut/5/" + gameInstance.iceMoldName + ".png";

            string waterPath = "1candy_ring_cut/5/colour" + gameInstance.sugarName + ".png";
            for (int i = 0; i < waterInBowl.Length; i++)
            {
                waterInBowl[i].GetComponent<DynamicAsset>().url = waterPath;
                // The material path uses the mold name and a one-based cavity number; mold "3"
                // with cavity index 0 loads image/1candy_ring_cut/5/mold3_1.
                Material mat = Resources.Load<Material>("image/1candy_ring_cut/5/mold" + gameInstance.iceMoldName + "_" + (i + 1));
                waterInBowl[i].GetComponent<SpriteRenderer>().material = mat;
                waterInBowl[i].GetComponent<SpriteMask>().maskMaterials[0] = mat;
                // Mold "3" selects row 2 and cavity i selects column i; a mold name that is not a
                // number from 1 to 5 throws here.
                waterInBowl[i].GetComponent<SpriteMask>().maskSize = maskRect[int.Parse(gameInstance.iceMoldName) - 1, i];
            }

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3", true));
            Vector3 pos = waterPiple.transform.position;
            // Slides the pipe to x 0, keeping its y; dragging is enabled and the rest position
            // stored only when the slide ends.
            waterPiple.transform.DOMove(new Vector3(0, pos.y, 0), enterTime)
            .OnComplete(() =>
                {
                    EnableDragAndCollider(waterPiple);
                    waterPipleOriPostion = waterPiple.transform.position;
                });

            // 修改水的DynamicAsset url
            waterPiple.transform.GetComponent<DynamicAsset>().url = "1candy_ring_cut/5/pipe" + gameInstance.sugarName + ".png";
            // 修改落下的水的路径
            string[] fallPath = waterPiple.transform.Find("waterfail").GetComponent<TextureSwitch>().path;
            // Rewrites each frame path of the falling-water animation for the current sugar; frame
            // 0 becomes fall plus sugarName plus _0.png.
            for (int i = 0; i < fallPath.Length; i++)
            {
                fallPath[i] = "1candy_ring_cut/5/fall" + gameInstance.sugarName + "_" + i + ".png";
            }
        }

        protected override void ResetOriData(GameObject go)
        {
            base.ResetOriData(go);
        }

        // Update is called once per frame
        void Update()
        {

        }

        protected override void OnBeginDragAction(SpriteDrag drag)
        {
            // The falling stream shows only while the pipe is being dragged.
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = true;
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = false;
            // 水落下碗的声音
            playingWater = false;
            // Releasing the pipe stops the bubbling and clears the flag, so the next pour can
            // start the sound again.
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3", true));
        }

        void PouringWater(GameObject water)
        {
            // Full cavities are ignored, so passing over them again neither restarts the fade nor
            // moves the pipe.
            if (PouringWaterEnd(water)) return;

            // Pipe dragging stays off until the fade ends and the pipe has returned, so only one
            // cavity fills at a time.
            DisableDragAndCollider(waterPiple);
            water.transform.GetComponent<SpriteRenderer>().enabled = true;
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = true;

            if (!playingWater)
            {
                playingWater = true;
                // 水落下碗的声音
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3", true));
            }

            // Starts from alpha 0 and fades to 1 over 2 s; PouringWaterEnd reads this alpha to
            // decide whether the cavity is full.
            water.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            water.transform.GetComponent<SpriteRenderer>().DOFade(1, 2f).OnComplete(() =>
                {
                    // 水落下碗的声音
                    playingWater = false;
                    AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3", true));

                    waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = false;
                    waterPiple.transform.DOMove(waterPipleOriPostion, 1f).OnComplete(() =>
                   {
                       EnableDragAndCollider(waterPiple);
                   });

                    // 关闭管子
                    if (PouringWaterAllEnd())
                    {
                        // Last cavity done: the pipe is locked and sent off to the right, the
                        // sound is stopped, and a random praise line plays.
                        waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = false;
                        DisableDragAndCollider(waterPiple);
                        ExitScene(waterPiple, Direction.Right);
                        playingWater = false;
                        AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3", true));

                        string[] soundName = new string[] { "Great choice.mp3", "Great.mp3", "Nice.mp3", "Kids Laughing 3.mp3",
                            "Well done.mp3", "Fabulous.mp3", "Good.mp3"};
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(soundName, true));

                        ShowNextButton();
                    }

                });
        }

        bool PouringWaterEnd(GameObject water)
        {
            // The renderer must be on and alpha at least 0.99; a hidden cavity or one still fading
            // is not full.
            return (water.transform.GetComponent<SpriteRenderer>().enabled && water.transform.GetComponent<SpriteRenderer>().color.a >= 0.99f);
        }

        bool PouringWaterAllEnd()
        {
            // Starts true and ANDs each cavity in turn; an empty array gives true.
            bool ret = true;
            for (int i = 0; i < waterInBowl.Length; i++)
            {
                ret = ret && PouringWaterEnd(waterInBowl[i]);
            }

            return ret;
        }

        public void OnWaterFallOff(GameObject waterFall)
        {

        }

        public void OnWaterFall(GameObject waterFall)
        {
            // The cavity is chosen by the collider target's name: WaterInBowlN maps to
            // waterInBowl[N-1], and other names are ignored.
            switch (waterFall.GetComponent<ColliderEvent>().colliderTarget.name)
            {
                case "WaterInBowl1":
                    PouringWater(waterInBowl[0]);
                    break;
                case "WaterInBowl2":
                    PouringWater(waterInBowl[1]);
                    break;
                case "WaterInBowl3":
                    PouringWater(waterInBowl[2]);

                    break;
                case "WaterInBowl4":
                    PouringWater(waterInBowl[3]);
                    break;
                default:
                    break;
            }
        }

        protected override void OnNextButtonClick()
        {
            GoStep(6);
        }
    }
}

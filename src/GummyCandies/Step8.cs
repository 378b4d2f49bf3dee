/*
 * Fills the chosen mold's four cavities from a draggable pipe. Comeout sets the mold and fill
 * images from moldName and jello, and places each fill using its moldPos row. It then slides the
 * pipe to x = 0 and rewrites the stream's image paths. Overlap events call OnWaterFall, which maps
 * a cavity name to a fill for PouringWater. Each pour fades its fill in over two seconds with
 * dragging disabled. When all fills are opaque the step completes; otherwise the pipe returns and
 * can be dragged again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GummyCandies
{
    public class Step8 : StepBaseGummyCandies
    {
        #region parameters
        public GameObject bowl;
        public GameObject[] waterInBowl;
        public GameObject waterPiple;
        Vector3 waterPipleOriPostion;
        /// <summary>
        /// Rows are selected by the parsed mold index, and columns by fill index in waterInBowl.
        /// Each row has four entries, so moldName must parse to 0–3 and waterInBowl may hold at
        /// most four fills.
        /// </summary>
        Vector3[,] moldPos =
        {
			{
			   new Vector3(-1.12f,1.17f,0),
			   new Vector3(-1.12f,-0.97f,0),
			   new Vector3(1.11f,1.17f,0),
			   new Vector3(1.1f,-0.94f,0),
			},
			{
			   new Vector3(-1.12f,1.16f,0),
			   new Vector3(-1.12f,-0.99f,0),
			   new Vector3(1.091f,1.163f,0),
			   new Vector3(1.128f,-0.951f,0),
			},
			{
			   new Vector3(-1.115f,1.17f,0),
			   new Vector3(-1.057f,-0.926f,0),
			   new Vector3(1.11f,1.186f,0),
			   new Vector3(1.132f,-0.931f,0),
			},
			{
			   new Vector3(-1.12f,1.17f,0),
			   new Vector3(-1.12f,-1.006f,0),
			   new Vector3(1.072f,1.132f,0),
			   new Vector3(1.1f,-1.027f,0),
			},

        };

        #endregion 
        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            AddDragActions(waterPiple);
        }

        protected override void Comeout()
        {
            base.Comeout();
            Init();
            UIManager.instance.LockScreen(2);

            // For example, moldName "2" and jello "1" give modle2.png for the mold and
            // modle2_mix1.png for every fill.
            bowl.GetComponent<DynamicAsset>().url = "3gummy_candies_cut/7/modle" + gameInstance.moldName + ".png";
            string moldFillPath = "3gummy_candies_cut/7/modle" + gameInstance.moldName + "_mix" + gameInstance.jello + ".png";
            for (int i = 0; i < waterInBowl.Length; i++)
            {
                waterInBowl[i].GetComponent<DynamicAsset>().url = moldFillPath;
                waterInBowl[i].transform.localPosition = moldPos[int.Parse(gameInstance.moldName), i];
            }
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"));
            Vector3 pre_pos = waterPiple.transform.position;
            waterPiple.transform.DOMove(new Vector3(0, pre_pos.y, 0), enterTime).OnComplete(() =>
            {
                EnableDragAndCollider(waterPiple);
                 waterPipleOriPostion = waterPiple.transform.position;
            });



            // path is an array, so this loop writes into the TextureSwitch's own array. With jello
            // "1", the entries become mix1_mixture0.png, mix1_mixture1.png, and so on.
            string[] paths = waterPiple.transform.Find("waterfail").GetComponent<TextureSwitch>().path;
            for (int i = 0; i < paths.Length; i++)
            {
                paths[i] = "3gummy_candies_cut/7/mix" + gameInstance.jello + "_mixture" + i + ".png";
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
            // The stream is shown for the whole drag.
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = true;
               
        }

        protected override void OnEndDragAction(SpriteDrag drag)
        {
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = false;
                // Ending a drag clears the sound flag and stops the bubbles even if a fade is
                // still running.
                playingWater = false;
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"));

        }

        bool playingWater = false;
        void PouringWater(GameObject water)
        {
            // A fill that is already full is ignored, so repeated overlaps with it do nothing.
            if (PouringWaterEnd(water))
            {
                return;
            }
            DisableDragAndCollider(waterPiple);
            water.transform.GetComponent<SpriteRenderer>().enabled = true;
            waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = true;

            if (!playingWater)
            {
                playingWater = true;
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"), 1, true, false);
            }
           
            // Alpha restarts at 0. PouringWaterEnd reads this alpha, so a fill counts as done only
            // once the fade passes 0.99.
            water.transform.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            water.transform.GetComponent<SpriteRenderer>().DOFade(1, 2).OnComplete(() =>
            {
                playingWater = false;
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"));

                waterPiple.transform.Find("waterfail").GetComponent<SpriteRenderer>().enabled = false;

                // Checked after every fill completes. The step ends only when all four are full.
                if (PouringWaterAllEnd())
                {
                    playingWater = false;
                    AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"));

                    string[] pAudioName = new string[] {"Great choice.mp3","Great.mp3", "Nice.mp3",
                         "Kids Laughing 3.mp3",
                        "Well done.mp3", "Fabulous.mp3", "Good.mp3"};
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(pAudioName));
                    SetMenuItem(MenuUI.Ingredient.candy_molds);
                    ExitScene(waterPiple, StepBase.Direction.Right);
                    ShowNextButton();
                }
                else {
                    waterPiple.transform.DOMove(waterPipleOriPostion, 1)
                        .OnComplete(() =>
                        {
                            EnableDragAndCollider(waterPiple);
                       
                        });
                }
            });
        }
        bool PouringWaterEnd(GameObject water)
        {
            // A hidden fill never counts as full, whatever its alpha.
            return water.transform.GetComponent<SpriteRenderer>().enabled &&
                 water.transform.GetComponent<SpriteRenderer>().color.a >= 0.99f;
        }
        bool PouringWaterAllEnd()
        {
            // Starts true and is ANDed per fill, so an empty array would count as finished.
            bool isEnd = true;
            for (int i = 0; i < waterInBowl.Length; i++)
            {
                isEnd = isEnd && (PouringWaterEnd(waterInBowl[i]));

            }
            return isEnd;
        }

        #region Overlap Event

        public void OnWaterFall(GameObject waterFall)
        {
            // Cavity collider names WaterInBowl1 to WaterInBowl4 map to fill indices 0 to 3. Any
            // other target is ignored.
            switch (waterFall.GetComponent<ColliderEvent>().colliderTarget.name)
            {
                case "WaterInBowl1":
                    {
                        PouringWater(waterInBowl[0]);
                    }
                    break;
                case "WaterInBowl2":
                    {
                        PouringWater(waterInBowl[1]);
                    }
                    break;
                case "WaterInBowl3":
                    {
                        PouringWater(waterInBowl[2]);
                    }
                    break;
                case "WaterInBowl4":
                    {
                        PouringWater(waterInBowl[3]);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        protected override void OnNextButtonClick()
        {
            GoStep(9);
        }

    }

}

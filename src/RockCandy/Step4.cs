/*
 * Pours the sugar syrup from a pipe into a bottle, using the sugar picked in Step2 to choose every
 * image. Start loads the images and slides the belt and pipe in. Update watches the dragged pipe's
 * trigger point, and when it enters the collider it calls OnWaterPipeClick once, which snaps the
 * pipe into place and runs the pour until the next button appears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RockCandy
{
    public class Step4 : StepBase
    {
        public GameObject waterInPipe;
        public GameObject waterInBottle;
        public TextureSwitch waterDrop;
        public GameObject waterPipe;
        public BoxCollider2D col;
        public Transform waterPipePos;
        public Transform belt;
        /// <summary>
        /// Set before OnWaterPipeClick runs and never cleared, so the pour can start only once.
        /// </summary>
        private bool _isDropping = false;
        
        private void Start()
        {
            string sugarName = transform.root.GetComponent<RockCandy>().sugarName;
            waterInPipe.GetComponent<DynamicAsset>().url = "2rock_candy_cut/4/pipe"+sugarName+".png";
            waterInBottle.GetComponent<DynamicAsset>().url = "2rock_candy_cut/4/cup/"+sugarName+".png";
            // Fills the two animation frames; for example, sugar "4" gives fall4_0.png and
            // fall4_1.png, and the renderer starts on frame 0.
            for (int i = 0; i < 2; i++)
            {
                waterDrop.path[i] = "2rock_candy_cut/4/fall"+sugarName+"_" + i + ".png";
            }
            waterDrop.GetComponent<DynamicAsset>().url = "2rock_candy_cut/4/fall"+sugarName+"_0.png";

            // The pipe cannot be dragged until the belt (5 s) and the pipe slide (0.5 s) have both
            // finished.
            waterPipe.GetComponent<SpriteDrag>().enabled = false;

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
            belt.DOMoveX(belt.position.x - 7.5f, 5f, false).OnComplete(() =>
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Robot.mp3"));
                waterPipe.transform.DOMoveX(0f, 0.5f, false).OnComplete(() =>
                {
                    EnableDragAndCollider(waterPipe);
                });
            });
        }
        public void OnWaterPipeClick()
        {
            // Dragging stops and the pipe snaps to waterPipePos before the stream starts.
            DisableDragAndCollider(waterPipe);
            waterPipe.transform.DOMove(waterPipePos.position, 0.5f, false).OnComplete(() =>
            {
                waterDrop.gameObject.SetActive(true);
                waterDrop.Play();
                //水流下来
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"), 1,
                    true, false);
                // The bubbles loop lasts as long as this 2 second fade to opaque, and its callback
                // stops the loop by path.
                waterInBottle.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 2f).OnComplete(
                    () =>
                    {
                        AudioManager.Instance.StopMusicByPath(
                            AudioPathManager.Instance.GetSoundPath("Water bubbles.mp3"));
                        AudioManager.Instance.PlaySoundEffect(
                            AudioPathManager.Instance.GetVoiceOverPath("Wow you are very talented.mp3"));
                        waterDrop.Stop();
                        waterDrop.gameObject.SetActive(false);
                        ExitScene(waterPipe, Direction.Right);
                        ShowNextButton();
                    });
            });
        }

        private void Update()
        {
            // All four conditions must hold in the same frame: the pipe is being dragged, the left
            // button is held, its trigger point is inside col, and no pour has started yet.
            if (waterPipe.GetComponent<SpriteDrag>().isDragging &&
                Input.GetMouseButton(0) &&
                col.OverlapPoint(waterPipe.GetComponent<SpriteDrag>().triggerPos.position) && !_isDropping)
            {
                _isDropping = true;
                OnWaterPipeClick();
            }
        }

        protected override void OnNextButtonClick()
        {
            GoStep(5);
        }
    }
}

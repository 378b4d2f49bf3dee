/*
 * Runs the crystal-poking step, starting by moving the poking tool to its start position. Each
 * time its trigger point is inside the collider while dragging and the poke animation is idle,
 * dragging is turned off, Poke0 plays and the poke count rises. OnPokeOver raises the crystal and
 * candy alpha by 0.2. It then either re-enables dragging or, from the fifth poke on, sends the
 * tool off, moves the stick into place and shows the next button leading to step 9.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;



namespace RockCandy
{
    public class Step8 : StepBase
    {
        public GameObject stick;
        public GameObject sugarInBottle;

        public SpriteDrag drag;
        public Transform pokePos;

        public GameObject crystal;
        public GameObject crystalUp;
        public BoxCollider2D col;

        public Animation anim;

        public GameObject rockCandy;
        public Transform cut;

        public Transform stickPos;

        /// <summary>
        /// 戳了多少次
        /// </summary>
        private int _pokeStep = 0;

        private void Start()
        {
            // Image paths are built from the stick and sugar names held by the RockCandy component
            // on the root object.
            stick.GetComponent<DynamicAsset>().url = "2rock_candy_cut/5/stick/stick" + transform.root.gameObject.GetComponent<RockCandy>().stickName + ".png";
            sugarInBottle.GetComponent<DynamicAsset>().url = "2rock_candy_cut/4/cup/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + ".png";

            rockCandy.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/rock_candy/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + ".png";
            crystal.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/crystal/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + "_1.png";
            crystalUp.GetComponent<DynamicAsset>().url = "2rock_candy_cut/6-9/crystal/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + "_0.png";
            cut.gameObject.GetComponent<DynamicAsset>().url =  "2rock_candy_cut/6-9/cut/" + transform.root.gameObject.GetComponent<RockCandy>().sugarName + ".png";


            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"),1f,0f);


            drag.transform.DOMove(pokePos.position, 0.5f);
        }

        public void OnPokeOver()
        {
            // Alpha grows by 0.2 per call, so from an alpha of 0 it reaches 1 after five pokes,
            // the same count that ends the step.
            crystal.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, crystal.GetComponent<SpriteRenderer>().color.a + 0.2f);
            rockCandy.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, rockCandy.GetComponent<SpriteRenderer>().color.a + 0.2f);

            if (_pokeStep >= 5)
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Well done.mp3"),1f,0f);

                ExitScene(drag.gameObject, Direction.Right);
                stick.transform.DOMove(stickPos.position, 0.5f);
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Magic effect.mp3"),1f,0f);
                stick.transform.DORotateQuaternion(stickPos.rotation, 0.5f).OnComplete(() =>
                    {
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Wow! Gorgeous! I can't wait to try it.mp3"), 1f, 0f);

                        ShowNextButton();
                    });
            }
            else
            {
                drag.enabled = true;
            }
        }

        private void Update()
        {
            // The anim.isPlaying test keeps one poke from being counted on every frame while the
            // animation runs. Dragging then stays disabled until OnPokeOver re-enables it.
            if (col.OverlapPoint(drag.triggerPos.position)
                && drag.isDragging
                && !anim.isPlaying)
            {
                drag.enabled = false;
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Ice Hit.mp3"),1f,0f);

                anim.Play("Poke0");

                _pokeStep++;
            }


        }

        protected override void OnNextButtonClick()
        {
            GoStep(9);
        }

    }


}

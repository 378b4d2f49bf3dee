/*
 * Shows the frozen mold zooming in, swaps it for a tappable version, and sends the chosen candy's
 * index to the eating step. Start sets the mold, syrup and ring sprites from the CandyRing
 * choices, copies the ring images to the second set, then runs an enter-and-pulse tween. When the
 * tween ends, mold2 takes over and its pieces accept taps.
 */
using UnityEngine;
using DG.Tweening;

namespace CandyRing
{
    public class Step8 : StepBaseCandyRing
    {
        public GameObject mold;
        public GameObject[] rings;
        public GameObject[] waterInMold;

        public GameObject mold2;
        public GameObject[] rings2;
        public GameObject[] waterInMold2;

        protected override void Start()
        {
            base.Start();
            Init();

            float targetScale = 1.1f;


            mold.GetComponent<DynamicAsset>().url = "1candy_ring_cut/5/" + gameInstance.iceMoldName + ".png";
            string url = "1candy_ring_cut/5/colour" + gameInstance.sugarName + ".png";

            for (int i = 0; i < waterInMold.Length; i++)
            {
                waterInMold[i].GetComponent<DynamicAsset>().url = url;
                Material mat = (Material)Resources.Load("image/1candy_ring_cut/5/mold" + gameInstance.iceMoldName + "_" + (i + 1));
                waterInMold[i].GetComponent<SpriteRenderer>().material = mat;
                waterInMold[i].GetComponent<SpriteMask>().maskMaterials[0] = mat;
            }

            for (int i = 0; i < rings.Length; i++)
            {
                rings[i].GetComponent<DynamicAsset>().url = gameInstance.RingUrl(gameInstance.ringName[i]);
            }

            for (int i = 0; i < waterInMold2.Length; i++)
            {
                waterInMold2[i].GetComponent<DynamicAsset>().url = "1candy_ring_cut/8-9/" + gameInstance.iceMoldName + "/" + gameInstance.sugarName + ".png";
            }

            // Copies by index, so rings must have at least as many entries as rings2.
            for (int i=0;i< rings2.Length;i++)
            {
                rings2[i].GetComponent<DynamicAsset>().url = rings[i].GetComponent<DynamicAsset>().url;

            }

            // Moves the mold to the origin, grows it to 1.1 over 1 s, then shrinks it back to 1
            // over 0.5 s before the swap.
            Sequence s = DOTween.Sequence();
            s.Append(mold.transform.DOMove(new Vector3(0, 0, 0), enterTime));
            s.Append(mold.transform.DOScale(new Vector3(targetScale, targetScale, targetScale), 1.0f));
            s.Append(mold.transform.DOScale(new Vector3(1, 1, 1), 0.5f));
            s.AppendCallback(delegate ()
            {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("loading_3.mp3"));
                mold.SetActive(false);
                mold2.SetActive(true);

                // The loop is bounded by rings2.Length, so waterInMold2 needs at least that many
                // entries.
                for (int i = 0; i < rings2.Length; i++)
                {
                    EnableTouchAndCollider(waterInMold2[i]);
                }
            });
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnClickSingle(GameObject go)
        {
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Magic effect.mp3"));

            // Tapped objects are named with 1-based numbers, for example "2" gives eatIndex 1. A
            // name that is not a number makes int.Parse throw.
            gameInstance.eatIndex = int.Parse(go.name) - 1;
            GoStep("Eat");

        }

    }
}

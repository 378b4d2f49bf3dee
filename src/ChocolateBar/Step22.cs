/*
 * Runs a cutting step in which the knife is dragged once per guide line and each drag plays one
 * cut. InitFruit gathers the numbered guide lines and cut pieces under food. A drag start picks
 * the knife sprite and cut direction from the current line. A drag end moves the knife onto that
 * line, and Cuting animates the stroke, spreads the pieces and returns the knife. cutNumber
 * indexes the current line and advances only when that animation ends. Drag is off during a cut;
 * it is re-enabled while lines remain, and otherwise the next button appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

namespace ChocolateBar
{
    public class Step22 : StepBaseChocolateBar
    {
        public GameObject knife;
        public GameObject borad;
        public GameObject food;
        public GameObject line;

        List<GameObject> lines;
        int cutNumber = 0;
        Direction cutDirection = Direction.Right;
        List<GameObject> cuts;
        Vector3 knifeOriPos;
        protected override void Start()
        {
            base.Start();
            // Both handlers switch on the dragged object's name, so they act only for an object
            // named Knife.
            knife.GetComponent<SpriteDrag>().OnBeginDragAction += OnDragBeginAction;
            knife.GetComponent<SpriteDrag>().OnEndDragAction += OnDragEndAction;
        }

        protected override void Comeout()
        {
            base.Comeout();
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Tools slide in and out.mp3"), 1, 0);
            InitFruit();
            knife.transform.DOBlendableMoveBy(new Vector3(-3, 0, 0), enterTime).OnComplete(() =>
            {
                EnableDragAndCollider(knife);
                // The position is recorded after the slide-in ends, and every cut returns the
                // knife here.
                knifeOriPos = knife.transform.position;
                FingerScript.doJumpFinger(finger.transform, knifeOriPos, lines[0].transform.TransformPoint(Vector3.zero), 1.4f);
            });

        }

        protected override void ResetOriData(GameObject go)
        {
            base.ResetOriData(go);
            cutNumber = 0;
        }

        void InitFruit()
        {
            // The lists are rebuilt on every call, so a repeated Comeout starts from fresh
            // references.
            lines = new List<GameObject>();
            var lineGroup = food.transform.Find("Line").gameObject;
            for (int i = 0; i < lineGroup.transform.childCount; i++)
            {

                // Children are looked up by the names Line1, Line2 and so on, so the child count
                // must match an unbroken numbering or the lookup fails.
                var lineChild = lineGroup.transform.Find("Line" + (i + 1)).gameObject;
                lines.Add(lineChild);
                lineChild.SetActive(false);
            }

            lineGroup.SetActive(false);
            cuts = new List<GameObject>();
            var cutGroup = food.transform.Find("Cut").gameObject;
            for (int i = 0; i < cutGroup.transform.childCount; i++)
            {
                // Cut pieces are named 1, 2 and so on. Cuting treats indexes 0 to 5 as one row and
                // 6 to 11 as the opposite row.
                var cut = cutGroup.transform.Find("" + (i + 1)).gameObject;
                cuts.Add(cut);
            }
        }

        void Update()
        {

        }

        void OnDragBeginAction(SpriteDrag spriteDrag)
        {
            Debug.Log("OnDragBeginAction: " + spriteDrag.gameObject.name);
            switch (spriteDrag.gameObject.name)
            {
                case "Knife":
                    FingerScript.HideFinger(finger);
                    if (cutNumber < lines.Count)
                    {
                        Transform start = lines[cutNumber].transform.Find("Start");
                        Transform end = lines[cutNumber].transform.Find("End");
                        // A line counts as horizontal when its ends differ by less than 0.1 in y,
                        // and as vertical when they differ by less than 0.1 in x. A slanted line
                        // keeps the previous direction and sprite.
                        var v = start.position - end.position;
                        if(Mathf.Abs(v.y) < 0.1f)
                        {
                            knife.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/20-23/knife2.png";
                            cutDirection = Direction.Right;
                        }
                        else if (Mathf.Abs(v.x) < 0.1f)
                        {
                            knife.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/20-23/knife0.png";
                            cutDirection = Direction.Bottom;
                        }
                        lines[cutNumber].SetActive(true);
                        line.SetActive(true);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Be careful don't cut your fingers.mp3"), 1, 0);
                    }
                    break;
            }
        }

        void OnDragEndAction(SpriteDrag spriteDrag)
        {
            Debug.Log("OnDragEndAction: " + spriteDrag.gameObject.name);
            switch (spriteDrag.gameObject.name)
            {
                case "Knife":
                    KnifeAction();
                    // Drag stays off until Cuting finishes, so each drag produces one cut.
                    DisableDragAndCollider(knife);
                    break;
            }
        }

        void KnifeAction()
        {
            if (cutNumber < lines.Count)
            {

                Vector3 addV = Vector3.zero;

                switch (cutDirection)
                {
                    case Direction.Right:
                        // The knife stops 1 unit right of a horizontal line's position, or 1 unit
                        // below and 0.1 right of a vertical line's position.
                        addV.x = 1;
                        break;
                    case Direction.Bottom:
                        addV.y = -1;
                        addV.x += 0.1f;
                        break;
                }

                knife.transform.DOMove(lines[cutNumber].transform.position + addV, 1).OnStart(() =>
                {
                }).OnComplete(() =>
                {
                    Cuting();
                });
            }
        }

        protected override void OnNextButtonClick()
        {
            GoStep(23);
        }

        private void Cuting()
        {

            Sequence s = DOTween.Sequence();
            // The sorting order is read before the stroke and written back after it.
            var knifeOriZOrder = knife.GetComponent<SpriteRenderer>().sortingOrder;
            Vector3 addV = Vector3.zero;
            switch (cutDirection)
            {
                case Direction.Right:
                    addV.x = 1;
                    break;
                case Direction.Bottom:
                    addV.y = 1;
                    break;
            }
            // The stroke moves out by half the offset and back again: 0.5 to the right for a
            // horizontal cut, or 0.5 up for a vertical one.
            s.Append(knife.transform.DOBlendableLocalMoveBy(addV / 2, 0.5f));
            s.AppendCallback(() =>
            {
                lines[cutNumber].SetActive(false);
                line.SetActive(false);
            });
            s.Append(knife.transform.DOBlendableLocalMoveBy(-addV / 2, 0.5f));
            s.AppendCallback(() => {
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Cut food.mp3"), 1, 0);
                knife.GetComponent<SpriteRenderer>().sortingOrder = knifeOriZOrder;
                knife.GetComponent<DynamicAsset>().url = "4chocolate_bar_cut/20-23/knife1.png";
                knife.transform.localRotation = Quaternion.Euler(Vector3.zero);
                switch (cutDirection)
                {
                    case Direction.Right:
                        // A horizontal cut separates the rows: pieces 0 to 5 move up 0.05 and
                        // pieces 6 to 11 move down 0.05, so at least twelve pieces are needed.
                        for(int i = 0; i < 6; i++)
                        {
                            cuts[i].transform.position += new Vector3(0, 0.05f, 0);
                            cuts[i + 6].transform.position += new Vector3(0, -0.05f, 0);
                        }
                        break;
                    case Direction.Bottom:
                        // A vertical cut shifts every column up to the current one left by 0.1 in
                        // both rows; for example, with cutNumber 2 that moves pieces 0, 1, 2 and
                        // 6, 7, 8.
                        for (int i = 0; i < cutNumber + 1; i++)
                        {
                            cuts[i].transform.position -= new Vector3(0.1f, 0, 0);
                            cuts[i+6].transform.position -= new Vector3(0.1f, 0, 0);
                        }
                        break;
                }
            });
            // OnComplete is set on the sequence, so the counter advances only after the knife is
            // back at knifeOriPos.
            s.Append(knife.transform.DOMove(knifeOriPos, 1)).OnComplete(() =>
            {
                cutNumber++;
                if (cutNumber < lines.Count)
                {
                    EnableDragAndCollider(knife);
                }
                else
                {
                    ShowNextButton();
                    ExitScene(knife, Direction.Right);
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Nice.mp3"), 1, 0);
                }
            });

        }
    }
}

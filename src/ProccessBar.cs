/*
 * Reveals star objects one at a time as the progress value reaches each equal share of 1. Each
 * reveal pops the star up with a scale tween. SetProccess only stores the value, and Update does
 * the revealing.
 */
using UnityEngine;
using DG.Tweening;

public class ProccessBar : MonoBehaviour
{
    public GameObject[] Stars;
    private float _proccess;
    private int _starCount;
    private float _OneStarProccess;
    private bool _isFinished;
    // Use this for initialization
    void Start()
    {
        // With 3 stars each share is 0.333, so the stars appear at progress 0.333, 0.667 and 1.0.
        _OneStarProccess = 1.0f / Stars.Length;
        foreach(var item in Stars)
        {
            item.SetActive(false);
        }
    }

    public void SetProccess(float proccess)
    {
        _proccess = proccess;
    }

    // Update is called once per frame
    void Update()
    {
        // At most one star is revealed per frame, so a large jump in progress shows the remaining
        // stars over the following frames.
        if (_proccess >= (_starCount+1) * _OneStarProccess && !_isFinished)
        {
            Stars[_starCount].transform.localScale = Vector3.zero;
            Stars[_starCount].SetActive(true);
            Stars[_starCount].transform.DOScale(1, 0.5f);
            _starCount++;
        }

        if(!_isFinished && _proccess >= 1)
        {
            _isFinished = true;
        }
    }
}

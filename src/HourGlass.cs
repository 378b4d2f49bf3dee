using UnityEngine;

/// <summary>
/// An hourglass timer: OnStart turns it over, and after totalTime seconds it is finished.
/// </summary>
public class HourGlass : MonoBehaviour
{
    public float totalTime = 5f;
    public bool isFinished;

    private bool _running;
    private float _passTime;

    public void OnStart()
    {
        _running = true;
        _passTime = 0;
        isFinished = false;
    }

    void Update()
    {
        if (!_running)
        {
            return;
        }
        _passTime += Time.deltaTime;
        if (_passTime >= totalTime)
        {
            _running = false;
            isFinished = true;
        }
    }
}

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a callback after a delay, on a runner object of the current scene, so pending calls end
/// with the scene; with repeat it runs again every interval (or every delay) seconds.
/// </summary>
public class ScheduleManager : MonoBehaviour
{
    private static ScheduleManager _runner;

    public static void Schedule(Action callback, float delay, bool repeat = false, float interval = 0f)
    {
        if (_runner == null)
        {
            _runner = new GameObject("[ScheduleManager]").AddComponent<ScheduleManager>();
        }
        _runner.StartCoroutine(_runner.Run(callback, delay, repeat, interval > 0f ? interval : delay));
    }

    private IEnumerator Run(Action callback, float delay, bool repeat, float interval)
    {
        yield return new WaitForSeconds(delay);
        callback();
        while (repeat)
        {
            yield return new WaitForSeconds(interval);
            callback();
        }
    }
}

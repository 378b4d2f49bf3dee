using System;
using UnityEngine;

/// <summary>
/// Moves its object round a circle about its parent while enabled, speedRate turns a second;
/// with useStopAngle it stops once it has turned stopAngle radians and calls OnStop.
/// </summary>
public class CircleAngularAction : MonoBehaviour
{
    public float speedRate = 0.25f;
    public float stopAngle;
    public bool useStopAngle;
    public Action<GameObject> OnStop;

    private float _angle;
    private float _startAngle;
    private float _radius;

    void OnEnable()
    {
        Vector3 local = transform.localPosition;
        _radius = new Vector2(local.x, local.y).magnitude;
        _startAngle = Mathf.Atan2(local.y, local.x) - _angle;
    }

    void Update()
    {
        _angle += 2 * Mathf.PI * speedRate * Time.deltaTime;
        bool stop = useStopAngle && _angle >= stopAngle;
        if (stop)
        {
            _angle = stopAngle;
        }
        float a = _startAngle + _angle;
        transform.localPosition = new Vector3(Mathf.Cos(a) * _radius, Mathf.Sin(a) * _radius, transform.localPosition.z);
        if (stop)
        {
            enabled = false;
            if (OnStop != null)
            {
                OnStop(gameObject);
            }
        }
    }
}

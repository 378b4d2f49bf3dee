using UnityEngine;

/// <summary>
/// Moves its object round an ellipse about the point where it was when enabled, at a steady
/// angular speed.
/// </summary>
public class EllipseLinearAction : MonoBehaviour
{
    public float radiusX = 0.3f;
    public float radiusY = 0.15f;
    public float turnsPerSecond = 2f;

    private Vector3 _center;
    private float _angle;

    void OnEnable()
    {
        _center = transform.localPosition - new Vector3(radiusX, 0, 0);
        _angle = 0;
    }

    void OnDisable()
    {
        transform.localPosition = _center + new Vector3(radiusX, 0, 0);
    }

    void Update()
    {
        _angle += 2 * Mathf.PI * turnsPerSecond * Time.deltaTime;
        transform.localPosition = _center + new Vector3(Mathf.Cos(_angle) * radiusX, Mathf.Sin(_angle) * radiusY, 0);
    }
}

using UnityEngine;

/// <summary>
/// Keeps its object turning while enabled.
/// </summary>
public class RotationAction : MonoBehaviour
{
    /// <summary>
    /// Degrees a second; negative turns clockwise.
    /// </summary>
    public float speed = -360f;

    void Update()
    {
        transform.Rotate(new Vector3(0, 0, speed * Time.deltaTime));
    }
}

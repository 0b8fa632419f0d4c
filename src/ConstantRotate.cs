using UnityEngine;

/// <summary>
/// Spins about the local Z axis at speed degrees per second.
/// </summary>
public class ConstantRotate : MonoBehaviour
{
    public float speed;

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, speed * Time.deltaTime);
    }
}

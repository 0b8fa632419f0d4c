/*
 * Animates uniform scale toward targetScale as a damped spring, reading only the x component;
 * scaleDamp removes that fraction of the scale velocity each frame.
 */
using UnityEngine;

public class SpringyScale : MonoBehaviour
{
	float scaleVel = 0;
	public float targetScale;

    public float scaleSpring = 1.5f;
    public float scaleDamp = 0.1f;

    // Update is called once per frame
    void Update()
    {
        float force = targetScale - transform.localScale.x;
        scaleVel += force * scaleSpring * Time.deltaTime;

        scaleVel -= scaleVel * scaleDamp;
        transform.localScale = Vector3.one * (transform.localScale.x + scaleVel);
    }
}

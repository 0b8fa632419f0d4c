/*
 * Eases this object toward a target transform every frame and, while a main camera exists, turns
 * it to face along the camera-to-target line. If the target becomes inactive, it switches to a
 * fallback target.
 */
using UnityEngine;



public class LerpToTransform : MonoBehaviour
{
    public float lerpRate = 2f;
    public Transform lerpTrans;
	public Transform alternateTrans;

    void Update()
    {
        // The swap is permanent, so the first target is never checked again. alternateTrans is
        // dereferenced without a null check.
        if (lerpTrans != null && !lerpTrans.gameObject.activeInHierarchy && alternateTrans.gameObject.activeInHierarchy)
        {
            lerpTrans = alternateTrans;
        }

        if (lerpTrans != null)
        {
            transform.position = Vector3.Lerp(transform.position, lerpTrans.position, lerpRate * Time.deltaTime);

            if (Camera.main != null)
            {

                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((lerpTrans.position - Camera.main.transform.position).normalized, Camera.main.transform.up) * Quaternion.Euler(90f, 0f, 0f), lerpRate * Time.deltaTime);
            }
        }
    }
}

/*
 * Moves a non-VR viewpoint with mouse look and keyboard input, easing rotation and position toward
 * their targets each frame and driving the slap animation from Fire1.
 */
using UnityEngine;
using VRTK;

public class NonVR : MonoBehaviour
{
    float yaw;
    float pitch;
    float lerpRate = 5;
    float moveSpeed = 3;
    Vector3 targetPos;

    Animator anim;
    
    void Start()
    {
        anim = GetComponent<Animator>();
        targetPos = transform.position;
    }
    
    void Update()
    {

        anim.SetBool("SlapHeld", Input.GetButton("Fire1"));

        yaw += Input.GetAxis("Mouse X");
        pitch -= Input.GetAxis("Mouse Y") * 1.1f;
        // Pitch stays between -89 and 89.9 degrees so the view never flips over.
        pitch = Mathf.Clamp(pitch, -89f, 89.9f);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(pitch, yaw, 0), lerpRate * Time.deltaTime);

        Vector3 move = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        move = transform.TransformDirection(move);
        move += Vector3.up * Input.GetAxis("Jump");
        move += Vector3.down * Input.GetAxis("Crouch");

        float speed = moveSpeed * transform.root.localScale.x;

        if(Input.GetButton("Sprint"))
        {
            speed *= 2f;
        }

        // MoveTowards from zero caps the step at speed, so pressing several axes at once is no
        // faster than one.
        targetPos += Vector3.MoveTowards(Vector3.zero, move * speed, speed) * Time.deltaTime;

        // The target height is held between -6 and 8.
        if(targetPos.y > 8)
        {
            targetPos -= new Vector3(0, targetPos.y - 8, 0);
        }

        if(targetPos.y < -6)
        {
            targetPos -= new Vector3(0, targetPos.y + 6, 0);
        }

        transform.position = Vector3.Lerp(transform.position, targetPos, lerpRate * Time.deltaTime);
    }
}

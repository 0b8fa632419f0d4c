/*
 * Gives a rigidbody a child GravityWell and a starting velocity. It also adds a vertical restoring
 * force that keeps the body inside a height band.
 */
using System;
using UnityEngine;

public class OrbitalBody : MonoBehaviour
{
    public float randomOffset;
    public Vector3 startVelocity;

    [NonSerialized]
    public Rigidbody rb;
    [NonSerialized]
    public GravityWell gravWell;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();

        GameObject gravWellObject = new GameObject("GravityWell");
        gravWellObject.transform.parent = transform;
        gravWellObject.transform.localPosition = Vector3.zero;
        gravWellObject.transform.localRotation = Quaternion.identity;
        gravWellObject.transform.localScale = Vector3.one;

        gravWell = gravWellObject.AddComponent<GravityWell>();
        gravWell.rb = rb;
        // The well must exist before any setMass call, since setMass forwards the mass to it.
        gravWell.setMass(gravWell.rb.mass);

        // Local startVelocity plus a vector of length randomOffset in a random direction.
        rb.velocity = transform.TransformDirection(startVelocity) + Quaternion.Euler(UnityEngine.Random.Range(0f, 360f), UnityEngine.Random.Range(0f, 360f), 0) * Vector3.forward * randomOffset;
    }

    void FixedUpdate()
    {
        if (StarSystem.isVr)
        {
            // In VR bodies are kept between 0.75 and 1.75, otherwise between 0 and 2; the force of
            // 2 times mass is an acceleration of 2 either way.
            if (transform.position.y > 1.75f)
            {
                rb.AddForce(Vector3.down * rb.mass * 2);
            }

            if (transform.position.y < 0.75f)
            {
                rb.AddForce(Vector3.up * rb.mass * 2);
            }
        }
        else
        {
            if(transform.position.y > 2)
            {
                rb.AddForce(Vector3.down * rb.mass * 2);
            }

            if (transform.position.y < 0)
            {
                rb.AddForce(Vector3.up * rb.mass * 2);
            }
        }
    }

    public void setMass(float m)
    {
        rb.mass = m;
        // gravWell.rb is this same rigidbody, so the well receives the new mass.
        gravWell.setMass(gravWell.rb.mass);
    }
}

/*
 * Lets a sphere-shaped rigidbody swallow smaller Absorbable bodies it overlaps, or trade momentum
 * with them when they are not close enough. OnTriggerStay compares radii from getRadius. engulf
 * then marks the victim and notifies IEngulf components. Next it merges volume, mass and momentum
 * into this body (skipped for a Singularity) and awards score if the player touched either body.
 * Finally it destroys the victim and notifies IEngulfed components.
 */
using System;
using UnityEngine;

public class Absorbable : MonoBehaviour
{
    [NonSerialized] public SphereCollider col;

    [NonSerialized] public Rigidbody rb;

    public float motionTransfer = 0.5f;

    public float massMultiplier = 1;
    [NonSerialized] public bool touchedByPlayer;
    [NonSerialized] public bool engulfed;

    public bool preventAbsorb = false;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        col = GetComponent<SphereCollider>();
    }

    const float nomFactor = 0.25f;

    void OnTriggerStay(Collider other)
    {
        Absorbable neb = other.GetComponent<Absorbable>();
        if (neb != null && !engulfed && !neb.engulfed)
        {
            // Only the larger body acts; for equal or smaller radii this is zero or negative and
            // nothing happens.
            float eventHorizon = getRadius() - neb.getRadius();
            if (eventHorizon > 0 && !neb.preventAbsorb)
            {
                // Engulfing needs a centre distance below four times the radius gap: radii 2 and 1
                // give a gap of 1, so centres must be closer than 4.
                if (Vector3.Distance(other.transform.position, transform.position) * nomFactor < eventHorizon)
                {
                    engulf(neb);
                }
                else
                {
                    //Collision
                    var exchangedMotion = (rb.velocity - neb.rb.velocity) * (motionTransfer + neb.motionTransfer) / 2;//exchange of momentum
                    Vector3 exchangePos = (transform.position + neb.transform.position) / 2;
                    // Each body gets the relative velocity scaled by the mean of both
                    // motionTransfer values, in opposite directions at the midpoint, so the pair's
                    // pushes cancel.
                    rb.AddForceAtPosition(-exchangedMotion, exchangePos);
                    neb.rb.AddForceAtPosition(exchangedMotion, exchangePos);
                }
            }
        }
    }

    void engulf(Absorbable neb)
    {
        // Set first so this body is skipped by any later trigger callbacks before it is destroyed.
        neb.engulfed = true;
        // IEngulf runs while both masses are still the pre-merge values, which the mass-weighted
        // fuel in Nebula.OnEngulf depends on.
        foreach (IEngulf e in GetComponents<IEngulf>())
        {
            e.OnEngulf(neb);
        }

        if (GetComponent<Singularity>() == null)
        {
            //Mass
            float vol = Mathf.PI * 4f / 3f;
            // Volume is kept, so the constant cancels: newRad is the cube root of r³ plus (other
            // radius times massMultiplier)³; radii 2 and 1 with multiplier 1 give about 2.08.
            float newRad = Mathf.Pow((vol * Mathf.Pow(getRadius(), 3) + vol * Mathf.Pow(neb.getRadius() * massMultiplier, 3)) / vol, 1f / 3f);

            //Mass and Rigidbody
            float newMass = rb.mass + neb.rb.mass * massMultiplier;

            //Radius and size
            var scale = GetComponent<SpringyScale>();
            if (scale != null)
            {
                // targetScale is a scale factor, so the new radius is divided by the collider's
                // local radius.
                scale.targetScale = newRad / col.radius;
            }
            else
            {
                transform.localScale = Vector3.one * newRad;
            }


            // Momentum-weighted velocity of the merged mass.
            rb.velocity = ((rb.velocity * rb.mass) + (neb.rb.velocity * neb.rb.mass * massMultiplier)) / newMass;

            // Requires an OrbitalBody here; it sets the rigidbody mass and passes it on to the
            // gravity well.
            GetComponent<OrbitalBody>().setMass(newMass);

            if (touchedByPlayer || neb.touchedByPlayer)
            {
                //Score
                if (neb.GetComponent<Nebula>() != null)
                {
                    // For example a newMass of 0.3 adds 3000.
                    Score.score += Mathf.CeilToInt(10000 * newMass);
                }
                if(GetComponent<Star>() != null && neb.GetComponent<Comet>() != null)
                {
                    Score.score += Mathf.CeilToInt(50000 * newMass);
                }

                if(GetComponent<Nebula>())
                {
                    GetComponent<AudioSource>().Play();
                }

            }

            
        }
        Destroy(neb.gameObject);

        // Runs after the mass change, so IEngulfed handlers see the merged mass.
        foreach (IEngulfed e in GetComponents<IEngulfed>())
        {
            e.OnEngulfed();
        }
    }

    public float getRadius()
    {
        var scale = GetComponent<SpringyScale>();
        if (scale != null)
        {
            // Uses the target scale rather than the current animated scale, so size checks see the
            // size a body is springing toward.
            return col.radius * scale.targetScale;
        }
        else
        {
            return col.radius * transform.localScale.x;
        }
    }
}

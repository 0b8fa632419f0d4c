/*
 * Gives a body a trigger sphere whose radius grows with its mass, and pulls overlapping wells
 * together with inverse-square gravity. OrbitalBody creates it on a child object and supplies the
 * rigidbody and mass. The static heaviest field tracks the most massive well outside a
 * Singularity.
 */
using System;
using UnityEngine;

public class GravityWell : MonoBehaviour
{
	[NonSerialized]
	public Rigidbody rb;
    [NonSerialized]
    float mass = 0;
    SphereCollider soi;
    bool isSingularity;

    public const float soiFactor = 20;
    const float gravConst = 2f;

    public static float maxMass = 0;
    public static GravityWell heaviest;//The gravwell with the highest mass

    private void Awake()
    {
        soi = gameObject.AddComponent<SphereCollider>();
        soi.isTrigger = true;

        isSingularity = GetComponentInParent<Singularity>() != null;
        if (isSingularity)
        {
            gameObject.layer = 9;//SingularityGravWell
        }
        else
        {
            gameObject.layer = 8;//GravWell
        }

    }

    private void LateUpdate()
    {
		// Dividing by lossy scale keeps the world radius at mass times 20, for example 10 for mass
		// 0.5.
		soi.radius = mass * soiFactor / transform.lossyScale.x;

        if(isSingularity)
        {
            soi.radius *= 0.05f;
        }
    }

    public void setMass(float m)
    {
        mass = m;

        if (GetComponentInParent<Singularity>() == null)
        {
             
            if (m > maxMass)
            {
                maxMass = m;
                heaviest = this;
            }
            else
            {
                // When the heaviest well gets lighter, the record resets, so the next setMass on
                // any well can claim it.
                if (heaviest == this)
                {
                    if (m < maxMass)
                    {
                        heaviest = null;
                        maxMass = 0;
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        if (heaviest == this)
        {
            heaviest = null;
            maxMass = 0;
        }
    }

    void OnTriggerStay(Collider other)
    {
    	GravityWell gw = other.GetComponent<GravityWell> ();

    	if (gw != null) {
    		// Only the heavier well applies the pull to both bodies; equal wells each apply half,
    		// so the pair still gets it once.
    		if (gw.mass > mass)
    		{
                return;//The smaller orbit the bigger
    		}
            float factor = 1;
            if(gw.mass == mass)
            {
                factor = 0.5f;
            }
    		
    		Vector3 dir = gw.transform.position - transform.position;

    		// Distance is floored at 0.5: masses 2 and 1 at 0.2 apart give 2·2·1/0.25 = 16.
    		float clampDist = Mathf.Max(dir.magnitude, 0.5f);

    		float gravForce = gravConst * gw.mass * mass / clampDist / clampDist;

    		rb.AddForce (dir.normalized * gravForce * factor);
    		gw.rb.AddForce (-dir.normalized * gravForce * factor);
    	}

    }
}

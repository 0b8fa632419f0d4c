/*
 * Drives a nebula's look and its collapse into a protostar. Absorbable.engulf calls OnEngulf
 * before merging masses, where fuel becomes a mass-weighted average. It calls OnEngulfed
 * afterwards, where growth progress toward maxMass reshapes the particle clouds. When mass passes
 * maxMass, StarBirth plays a pulse and awards score. It then spawns a protostar with fifty times
 * the mass and the same fuel, and destroys the nebula.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nebula : MonoBehaviour, IEngulf, IEngulfed
{
    private float startMass;

    public ParticleSystem innerCloud;
    public ParticleSystem outerCloud;
    public ParticleSystem birthBurst;

    [NonSerialized]
    public Rigidbody rb;
    public float fuel = 0.2f;
    float maxMass = 3.5f;

    bool starBirth;

    protected Coroutine starBirthRoutine;

    void Start()
    {
        StarSystem.totalNebulae++;

        starBirthRoutine = null;
        rb = GetComponent<Rigidbody>();
        // Bodies starting above mass 1 measure growth from 0.05 and show their progress at once;
        // lighter ones measure from their own starting mass.
        if(rb.mass > 1)
        {
            startMass = 0.05f;
            // For example mass 1.8 gives (1.8 − 0.05) / 3.45, about 0.51.
            float progress = (rb.mass - startMass) / (maxMass - startMass);
            UpdateProgress(Mathf.Clamp01(progress));
        }
        else
        {
            startMass = rb.mass;
        }

        UpdateFuel();
    }
    
    public void OnEngulf(Absorbable absorbed)
    {
        Nebula neb = absorbed.GetComponent<Nebula>();
        if(neb != null)
        {
            // Both masses are still pre-merge here: fuel 0.2 at mass 1 with fuel 0.8 at mass 0.5
            // gives 0.4.
            fuel = (fuel * rb.mass + neb.fuel * neb.rb.mass) / (rb.mass + neb.rb.mass);
            UpdateFuel();
        }
    }

    public void OnEngulfed()
    {
        float progress = (rb.mass - startMass) / (maxMass - startMass);
        // The starBirth flag starts the coroutine only once and stops further visual updates
        // afterwards.
        if (!starBirth)
        {
            UpdateProgress(Mathf.Clamp01(progress));
            if (rb.mass > maxMass)
            {
                starBirth = true;
                starBirthRoutine = StartCoroutine(StarBirth());
            }
        }
    }

    public void UpdateFuel()
    {
        var main = innerCloud.main;
        // fuel blends each cloud's colour from a grey-white at 0 toward a blue tint at 1.
        main.startColor = new ParticleSystem.MinMaxGradient(Color.Lerp(new Color(1, 1, 1), new Color(0.8f, 1, 1), fuel));

        var main2 = outerCloud.main;
        main2.startColor = new ParticleSystem.MinMaxGradient(Color.Lerp(new Color(0.8f, 0.8f, 0.8f), new Color(0.1f, 0.1f, 1), fuel));
    }

    void UpdateProgress(float progress)
    {
        var main = innerCloud.main;
        // Lifetimes and outer size go from 5 at progress 0 to 2 at progress 1, while both emission
        // rates rise from 5 to 50.
        main.startLifetime = 5f - progress * 3;

        var main2 = outerCloud.main;
        main2.startSize = 5f - progress * 3;
        main2.startLifetime = 5f - progress * 3;

        var limVel = innerCloud.limitVelocityOverLifetime;
        limVel.limit = Mathf.Lerp(0.1f, 50f, progress);

        var vel = innerCloud.velocityOverLifetime;
        vel.orbitalY = progress * 8;
        vel.enabled = true;

        var vel2 = outerCloud.velocityOverLifetime;
        vel2.orbitalY = progress * 5;
        vel2.radial = progress * -0.5f;
        vel2.enabled = true;

        var shape = innerCloud.shape;
        shape.radius = Mathf.Lerp(1.0f, 0.5f, progress);
        shape.scale = new Vector3(1, 1 - 0.5f * progress, 1);

        var shape2 = outerCloud.shape;
        shape2.scale = new Vector3(1, 1 - progress * 0.8f, 1);

        var emission2 = outerCloud.emission;
        emission2.rateOverTime = 5f + progress * 45f;

        var emission = innerCloud.emission;
        emission.rateOverTime = 5f + progress * 45f;

        // Lower damping as progress grows lets the scale spring oscillate longer.
        GetComponent<SpringyScale>().scaleDamp = Mathf.Lerp(0.1f, 0.01f, progress);

    }

    private void OnDestroy()
    {
        StarSystem.totalNebulae--;
        if(starBirthRoutine != null)
        {
            StopCoroutine(starBirthRoutine);
        }
    }

    protected virtual IEnumerator StarBirth()
    {
        //Effect
        birthBurst.Play();

        rb.drag = 2;
        rb.angularDrag = 2;

        GetComponent<SpringyScale>().scaleSpring = 1;
        GetComponent<SpringyScale>().targetScale *= 1.5f;

        yield return new WaitForSeconds(0.2f);

        GetComponent<SpringyScale>().targetScale /= 1.5f;

        yield return new WaitForSeconds(1);

        birthBurst.Play();

        GetComponent<SpringyScale>().targetScale *= 2;

        yield return new WaitForSeconds(0.2f);

        GetComponent<SpringyScale>().scaleDamp = 0.2f;

        GetComponent<SpringyScale>().targetScale *= 0;

        // Deactivating the gravity well's object takes this body out of gravity while it
        // collapses.
        GetComponent<OrbitalBody>().gravWell.gameObject.SetActive(false);

        Score.score += Mathf.CeilToInt(15000 * rb.mass);

        yield return new WaitForSeconds(0.5f);

        //Instantiate
        GameObject proto = Instantiate(StarSystem.instance.protostarPrefab, transform.position, Quaternion.identity);

        proto.GetComponent<SpringyScale>().targetScale = 2;
        // The protostar starts at zero size and springs up toward scale 2.
        proto.transform.localScale = Vector3.zero;

        proto.GetComponent<Rigidbody>().drag = 10;

        proto.GetComponent<OrbitalBody>().setMass(rb.mass * 50);
        proto.GetComponent<ProtoStar>().fuel = fuel;

        Destroy(gameObject);

    }
}

/*
 * Grows a protostar over time and turns it into a star. Update adds to pVal in proportion to mass.
 * The derived progress shrinks the accretion and debris disks and swaps them for the mesh above
 * 0.75. At 1 it starts StarBirth once, which pulses the scale and awards score. It then spawns a
 * star with ten times the mass and the same fuel, and destroys the protostar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProtoStar : Star
{
    public ParticleSystem accDisk;
    public ParticleSystem debDisk;
    public ParticleSystem corona;
    Rigidbody rb;

    bool starBirth;

    protected Coroutine starBirthRoutine;

    const float growthRate = 100;

    float pVal;

    // Start is called before the first frame update
    void Start()
    {
        // Each protostar raises the comet limit by five.
        StarSystem.maxComets += 5;

        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

        // Progress is pVal / 100, so it reaches 1 after 10000 / mass seconds: 200 seconds at mass
        // 50.
        pVal += rb.mass / growthRate * Time.deltaTime;

        UpdateProgress(pVal / growthRate);

    }

    void UpdateProgress(float progress)
    {
        if (progress > 0.75f)
        {
            accDisk.gameObject.SetActive(false);
            debDisk.gameObject.SetActive(false);
            GetComponent<MeshRenderer>().enabled = true;
            if (progress >= 1 && !starBirth)
            {
                starBirth = true;
                starBirthRoutine = StartCoroutine(StarBirth());
            }
        }
        else
        {
            accDisk.transform.localScale = Vector3.one * Mathf.Lerp(1, 0.25f, progress);
            debDisk.transform.localScale = Vector3.one * Mathf.Lerp(1, 0.25f, progress);
        }
        // Lerp clamps its input, so the corona stops growing at three times its size.
        corona.transform.localScale = Vector3.one * Mathf.Lerp(1, 3, progress);
    }

    protected virtual IEnumerator StarBirth()
    {

        rb.drag = 2;
        rb.angularDrag = 2;

        GetComponent<SpringyScale>().scaleSpring = 1;
        GetComponent<SpringyScale>().targetScale *= 1.1f;

        yield return new WaitForSeconds(0.2f);

        GetComponent<SpringyScale>().targetScale /= 1.1f;

        yield return new WaitForSeconds(1);

        GetComponent<SpringyScale>().targetScale *= 1.1f;

        yield return new WaitForSeconds(0.2f);

        GetComponent<SpringyScale>().scaleDamp = 0.2f;

        GetComponent<SpringyScale>().targetScale = 0.5f;

        GetComponent<OrbitalBody>().gravWell.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        //Instantiate
        GameObject star = Instantiate(StarSystem.instance.starPrefab, transform.position, Quaternion.identity);

        star.GetComponent<SpringyScale>().targetScale = 4;
        star.transform.localScale = Vector3.one;

        // Score uses the protostar's own mass, not the star's tenfold mass set below.
        Score.score += Mathf.CeilToInt(40000 * rb.mass);

        star.GetComponent<Rigidbody>().drag = 20;

        star.GetComponent<OrbitalBody>().setMass(rb.mass * 10);
        star.GetComponent<Star>().fuel = fuel;

        Destroy(gameObject);
    }
}

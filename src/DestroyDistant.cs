/*
 * Destroys its object once it is farther than maxDist plus the star system's size from the main
 * camera, checking every three seconds in a coroutine that OnDestroy stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyDistant : MonoBehaviour
{
	public float maxDist = 10;
    protected Coroutine checkDistanceRoutine;

    // Start is called before the first frame update
    void Start()
    {
        checkDistanceRoutine = StartCoroutine(CheckDistance());
    }

    void OnDestroy()
    {
        StopCoroutine(checkDistanceRoutine);
    }

    protected virtual IEnumerator CheckDistance()
    {
        while (true)
        {
            yield return new WaitForSeconds(3f);
            // No check is made while either the main camera or the StarSystem instance is missing.
            if (Camera.main != null)
            {
                if (StarSystem.instance != null)
                {
                    if (Vector3.Distance(transform.position, Camera.main.transform.position) > maxDist + StarSystem.instance.systemSize)
                    {
                        Destroy(gameObject);
                    }
                }
            }
        }
    }

    
}

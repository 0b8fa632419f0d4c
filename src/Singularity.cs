/*
 * Shrinks the mass and target scale of each Absorbable in its trigger not flagged preventAbsorb by
 * drainRate per second, never below 0.01; targets need a SpringyScale.
 */
using UnityEngine;

public class Singularity : MonoBehaviour
{
	public float drainRate = 0.5f;

    void OnTriggerStay(Collider other)
    {
    	Absorbable neb = other.GetComponent<Absorbable> ();
    	if (neb != null)
    	{
    		if(!neb.preventAbsorb)
    		{
    			neb.rb.mass = Mathf.Max (neb.rb.mass - drainRate * Time.deltaTime, 0.01f);
    			neb.GetComponent<SpringyScale>().targetScale = Mathf.Max(neb.GetComponent<SpringyScale>().targetScale - drainRate * Time.deltaTime, 0.01f);
    		}
    		
    	}
    }
}

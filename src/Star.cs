using UnityEngine;

public class Star : MonoBehaviour, IEngulf
{
    public float temperature;
    public float fuel;

    Rigidbody starrb;

    // Start is called before the first frame update
    void Start()
    {
    	starrb = GetComponent<Rigidbody> ();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The new fuel is the mass-weighted mean, taken before the masses are combined. It is skipped
    /// until Start has run.
    /// </summary>
    public void OnEngulf(Absorbable absorbed)
    {
    	Nebula neb = absorbed.GetComponent<Nebula>();
    	if(neb != null && starrb != null)
    	fuel = (fuel * starrb.mass + neb.fuel * neb.rb.mass) / (starrb.mass + neb.rb.mass);
    }
}

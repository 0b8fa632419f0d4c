/*
 * Spawns a star system's bodies every frame: nebulae on a ring around this object, comets on a
 * closer ring, and black holes around the heaviest gravity well, each capped by a static count.
 * The nebula branch also ties systemSize to the heaviest well's mass and raises the black-hole cap
 * as the size passes thresholds. Start resets the shared statics so a new scene begins empty.
 */
using UnityEngine;

public class StarSystem : MonoBehaviour
{
    public static StarSystem instance;

    public static int totalNebulae = 0;
	public static int maxNebulae = 20;
	public GameObject nebulaPrefab;
	public GameObject protostarPrefab;
	public GameObject starPrefab;
	
	public static int totalComets = 0;
	public static int maxComets = 5;
	public GameObject cometPrefab;
	
	public static int totalBlackHoles = 0;
	public static int maxBlackHoles = 0;
	public GameObject blackholePrefab;
	
    public float systemSize = 10f;
	
	public LayerMask noBlackHoles;
	public LayerMask onlyBlackHoles;
	
	public GameObject SteamVR;
	public static bool isVr = false;

	private const float baseSystemSize = 10f;

	void Start()
	{
		instance = this;
		// This overrides the default of 5, so comets appear only after something raises maxComets.
		maxComets = 0;
		totalNebulae = 0;
		totalComets = 0;
		maxBlackHoles = 0;
		totalBlackHoles = 0;
		GravityWell.maxMass = 0f;
		GravityWell.heaviest = null;
	}
	
	void OnDestroy()
	{
		instance = null;
	}
	
	void Update()
	{
		isVr = SteamVR.activeInHierarchy;
		if (totalNebulae < maxNebulae)
		{
			// The int overload gives whole degrees from 0 to 359, and the radius is 50–75% of
			// systemSize.
			Vector3 position = transform.position + Quaternion.Euler(0f, Random.Range(0, 360), 0f) * Vector3.forward * (Random.Range(0.5f, 0.75f) * systemSize) + Vector3.up * Random.Range(-1f, 1f);
			// At systemSize 20, growth is 2: the clearance radius becomes 7.5, mass rises by 0.5
			// and target scale by 0.3.
			float growth = Mathf.Max(0f, (systemSize - baseSystemSize) / 5f);
			// If anything on the noBlackHoles layers is that close, the spawn is skipped and
			// retried next frame.
			if (!Physics.CheckSphere(position, 2.5f * (1f + growth), noBlackHoles))
			{
				GameObject newNebula = Instantiate(nebulaPrefab, position, Quaternion.identity);
				newNebula.transform.localScale = Vector3.zero;
				newNebula.GetComponent<Nebula>().fuel = Random.Range(0f, 1f);
				newNebula.GetComponent<Nebula>().UpdateFuel();
				newNebula.GetComponent<Rigidbody>().mass += growth * .25f;
				newNebula.GetComponent<SpringyScale>().targetScale = Random.Range(0.05f, 0.15f) + growth * .15f;
				newNebula.GetComponent<OrbitalBody>().randomOffset = 0.01f;
			}
			
			// The lower bound is twice the heaviest mass times soiFactor. This clamp and the tiers
			// below run only while nebulae are under their cap.
			systemSize = Mathf.Clamp(systemSize, GravityWell.maxMass * GravityWell.soiFactor * 2f, 60f);
			
			// At most one tier fires per frame, and each raises the black-hole cap by one.
			if (maxBlackHoles < 1 && systemSize > baseSystemSize)
			{
				instance.transform.root.GetComponent<SpringyScale>().targetScale++;
				instance.transform.position += Vector3.down;
				maxBlackHoles++;
			}
			else if (maxBlackHoles < 2 && systemSize > 30f)
			{	
				maxBlackHoles++;
				instance.transform.root.GetComponent<SpringyScale>().targetScale++;
				instance.transform.position += Vector3.down;
			}
			else if (maxBlackHoles < 3 && systemSize > 40f)
			{
				maxBlackHoles++;
			}
			else if (maxBlackHoles < 4 && systemSize > 60f)
			{
				instance.transform.root.GetComponent<SpringyScale>().targetScale++;
				instance.transform.position += Vector3.down;
				maxBlackHoles++;
			}
		}
		
		if (totalComets < maxComets)
		{
			Vector3 position = transform.position + Quaternion.Euler(0f, Random.Range(0, 360), 0f) * Vector3.forward * (Random.Range(0.3f, 0.4f) * systemSize) + Vector3.up * Random.Range(-1f, 1f);
			if (!Physics.CheckSphere(position, 2.5f, onlyBlackHoles))
			{
				// Faces along the ring's tangent, pitched by a whole-degree angle from -5 to 4.
				Quaternion rotation = Quaternion.LookRotation((position - transform.position).normalized, transform.up) * Quaternion.Euler(0f, 90f, 0f) * Quaternion.Euler(Random.Range(-5, 5), 0f, 0f);
				GameObject newComet = Instantiate(cometPrefab, position, rotation);
				newComet.transform.localScale = Vector3.zero;
				newComet.GetComponent<SpringyScale>().targetScale = 0.1f;
				newComet.GetComponent<OrbitalBody>().randomOffset = 1f;
				// Removing the component toward the centre leaves only a random sideways push.
				newComet.GetComponent<Rigidbody>().velocity = Vector3.ProjectOnPlane(new Vector3(Random.Range(-5f, 5f), Random.Range(-0.5f, 0.5f), Random.Range(-5f, 5f)), (transform.position - position).normalized);
			}
		}
		
		// No overlap check is made here, and one black hole spawns per frame until the cap is
		// reached.
		if (totalBlackHoles < maxBlackHoles && GravityWell.heaviest != null)
		{
			Vector3 position = GravityWell.heaviest.transform.position + Quaternion.Euler(0f, Random.Range(0, 360), 0f) * Vector3.forward * (Random.Range(0.5f, 0.75f) * systemSize) + Vector3.up * Random.Range(-1f, 1f);
			GameObject newBlackHole = Instantiate(blackholePrefab, position, Quaternion.identity);
			newBlackHole.transform.localScale = Vector3.zero;
			newBlackHole.GetComponent<SpringyScale>().targetScale = .04f;
			totalBlackHoles++;
		}
	}
	
	
	
	/// <summary>
	/// The 50% and 75% rings bound the nebula spawn ring.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, systemSize);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, systemSize * 0.75f);
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, systemSize * 0.5f);
	}
}

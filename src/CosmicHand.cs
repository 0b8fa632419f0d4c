using UnityEngine;
using VRTK;

/// <summary>
/// Emits hand trail particles only while the hand is moving.
/// </summary>
public class CosmicHand : MonoBehaviour
{
	public ParticleSystem movePartSys;

	VRTK_VelocityEstimator velEst;
	// Start is called before the first frame update
	void Start()
	{
		velEst = GetComponent<VRTK_VelocityEstimator>();
	}

	// Update is called once per frame
	void FixedUpdate()
	{
		var emission = movePartSys.emission;

		emission.enabled = velEst.GetVelocityEstimate().magnitude > 0.05f;
	}
}

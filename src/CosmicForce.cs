/*
 * Pushes or slaps OrbitalBody objects inside a hand's trigger sphere, using the hand's estimated
 * velocity relative to the body. The hand's up axis picks the mode. Motion against it applies a
 * continuous push force, and motion along it a one-off impulse, each scaled by body mass and faded
 * by distance. The pushing timer, counted down in Update, limits push effects to one per 0.1
 * seconds, while slaps wait until the slap particle has finished.
 */
using UnityEngine;
using VRTK;

public class CosmicForce : MonoBehaviour
{
	VRTK_VelocityEstimator velEst;
	SphereCollider soi;
	public float baseForce;
	public float forceFactorFull;
	public float forceFactorSide;
	public float soiFalloff;

	float pushing;

	public ParticleSystem forceParticle;
	public ParticleSystem slapParticle;

	public VRTK_ControllerReference controllerReference;

	public VRTK_ControllerEvents controllerEvents;

	public AudioClip slapSound;
	public AudioClip pushSound;

	AudioSource source;

	float scaleWithMass = 0.9f;

	private void Awake()
	{
		soi = GetComponent<SphereCollider>();
		velEst = GetComponentInParent<VRTK_VelocityEstimator>();
		source = GetComponentInParent<AudioSource>();

		pushing = 0;
	}

	private void Update()
	{
		if (pushing > 0)
		{
			pushing -= Time.deltaTime;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		OrbitalBody body = other.GetComponent<OrbitalBody>();

		if(body != null)
		{
			Vector3 vel = velEst.GetVelocityEstimate() - body.rb.velocity;

			var dir = transform.position - other.transform.position;

            // Skips relative motion aimed mostly from the body toward the hand, that is, the hand
            // pulling away.
            if (Vector3.Dot(vel.normalized, dir.normalized) < 0.5f)
            {
				if (other is SphereCollider)
				{
					var col = (SphereCollider)other;
					if (dir.magnitude < col.radius)
					{
						// When the hand centre is inside the body's sphere, the penetration depth
						// is taken off along dir, so the push points outward.
						vel -= dir.normalized * (col.radius - dir.magnitude);
					}
				}

				if (vel.magnitude > 0.1f)//Need to be moving
				{
					//Force
					controllerReference = VRTK_ControllerReference.GetControllerReference(controllerEvents.gameObject);

					float force = baseForce;
					// Cubing keeps the sign but sharpens the curve, so only motion close to the up
					// axis gets near forceFactorFull.
					float dot = Mathf.Pow(Vector3.Dot(vel.normalized, transform.up), 3);

					force *= Mathf.Lerp(forceFactorSide, forceFactorFull, Mathf.Abs(dot));//Force Factor (Sides and Flat)
					// Full force within soiFalloff, falling linearly to zero at the sphere's
					// radius: falloff 0.1 and radius 0.3 at distance 0.2 give half.
					force *= 1 - Mathf.Clamp01((Vector3.Distance(transform.position, body.transform.position) - soiFalloff) / (soi.radius - soiFalloff));//Distance fallof

					if (force > 0.1f)
					{
						Absorbable neb = body.rb.GetComponent<Absorbable>();
						if (neb != null)
						{
							neb.touchedByPlayer = true;
						}

						if (dot < 0)
						{
							// With t at 1 this is simply force times the body's mass.
							force = Mathf.Lerp(force, force * body.rb.mass, 1f);
							body.rb.AddForceAtPosition(vel * force, transform.position);

							if (pushing <= 0)
							{
								pushing = 0.1f;
								forceParticle.Play();
								VRTK_ControllerHaptics.TriggerHapticPulse(controllerReference, 0.1f);
								source.PlayOneShot(pushSound);
							}
						}
						else
						{
							if (!slapParticle.isPlaying)
							{
								force = Mathf.Lerp(force, force * body.rb.mass, 1f);
								// The slap impulse is a third of the mass-scaled force.
								force /= 3;
								body.rb.AddForceAtPosition(vel * force, transform.position, ForceMode.Impulse);

								VRTK_ControllerHaptics.TriggerHapticPulse(controllerReference, 1);

								slapParticle.Play();
								source.PlayOneShot(slapSound);
							}
						}
					}
				}
			}

		}
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(transform.position, soiFalloff);
	}
}

/*
 * Plays ground impact particles where an egg hits or scrapes the ground. The particles sit at a
 * fixed depth of 4. Egg-tagged colliders also trigger the map's ground hit effect on first
 * contact.
 */
using UnityEngine;

public class GroundColliderController : MonoBehaviour {
	public ParticleSystem effectGroundHitByEggSmoke;
    public ParticleSystem effectGroundHitByEggHay;

    void OnCollisionEnter(Collision collision)
    {
        Vector3 hitPoint = collision.contacts[0].point;
        effectGroundHitByEggSmoke.transform.position = new Vector3(hitPoint.x, hitPoint.y, 4);
        effectGroundHitByEggSmoke.Play();

        // The hay effect is optional and only used when assigned.
        if (effectGroundHitByEggHay != null)
        {
            effectGroundHitByEggHay.transform.position = new Vector3(hitPoint.x, hitPoint.y, 4);
            effectGroundHitByEggHay.Play();
        }

        if (collision.gameObject.CompareTag("Egg"))
            MapMainHandler.Instance.PlayGroundHitEffect(hitPoint);
    }
    void OnCollisionStay(Collision collision)
	{
        // While a body keeps touching the ground faster than 2 units per second, the effects
        // replay at its first contact point.
        if (collision.rigidbody != null && collision.rigidbody.velocity.magnitude > 2)
        {
            Vector3 hitPoint = collision.contacts[0].point;
            effectGroundHitByEggSmoke.transform.position = new Vector3(hitPoint.x, hitPoint.y, 4);
            effectGroundHitByEggSmoke.Play();

            if (effectGroundHitByEggHay != null)
            {
                effectGroundHitByEggHay.transform.position = new Vector3(hitPoint.x, hitPoint.y, 4);
                effectGroundHitByEggHay.Play();
            }
        }
	}
}

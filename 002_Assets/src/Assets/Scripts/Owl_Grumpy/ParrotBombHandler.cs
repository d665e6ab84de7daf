/*
 * Projectile fired for an egg: Init records the owning rigidbody and launches the bomb at
 * ShootingVelocity. On hitting another egg, it deals Damage at the first contact point, makes that
 * egg dizzy and credits the hit to the side that owns the shot. Hitting its own egg is ignored.
 */
using UnityEngine;

public class ParrotBombHandler : MonoBehaviour {
	public Vector3 ShootingVelocity;
	public float Damage;
	public float DizzyDuration;
	public ParticleSystem ExplodeEffect;
	public AudioClip ExplodeSound;
	private Rigidbody AllMighty;

	public void Init(Rigidbody mighty)
		{
		AllMighty = mighty;
		rigidbody.velocity = ShootingVelocity;
		}
	
	void OnCollisionEnter(Collision collision) 
		{
		if (collision.transform.tag == "Egg")
			{
			if (collision.rigidbody!=AllMighty)
				{
				collision.transform.GetComponent<EggController>().healthReduce(new EggController.HealthReductionMessage(Damage, collision.contacts[0].point));
				
				collision.transform.GetComponent<EggSuperPowerController>().GetDizzy(DizzyDuration);
                if (AllMighty.GetComponent<EggController>().isUserEgg)
                    {
                    InGameEffectManager.shakeVersusBarOpponent();
                    InGameComboManager.hitByUser();
                    }
                else
                {
                    InGameEffectManager.shakeVersusBarUser();
                    InGameComboManager.hitByOpponent();
                }
				}
			else
				return;
			}
		else
			if (collision.transform.tag == "SuperPowerEgg")
            {
            PenguenKamikazeHandler penguin = collision.transform.GetComponent<PenguenKamikazeHandler>();
            if (penguin!=null)
                penguin.DestroyMe();

            }
		
		// Reached on every collision except with the owner's egg, including SuperPowerEgg and
		// untagged objects, so the bomb explodes on first contact. A penguin it hits is destroyed
		// first.
		DestroyMe();
		}
		
		
	void DestroyMe()
		{
        NGUITools.PlaySound(ExplodeSound);
        ExplodeEffect.Spawn(transform.position);
        this.Recycle();
		}
}

/*
 * A duck dropped onto a touched spot as a superpower. PlayAnimationOnTouch places it 15 units
 * above the target, marks the target with a shared effect, and throws it down spinning with a
 * random fly sound. It explodes on an enemy egg, the ground or a border. Hitting a SuperPowerEgg
 * only destroys the penguin there, and the duck keeps falling.
 */
using UnityEngine;

public class DuckTargetObject : MonoBehaviour {
    const int MaxDamage = 15;
	public float Damage;
	public ParticleSystem TargetEffect;
	public ParticleSystem ExplodeEffect;
	public AudioClip[] FlySound;
	public AudioClip ExplodeSound;
	
	/// <summary>
	/// Counted across every duck. Once it reaches MaxDamage (15), further egg hits deal no damage
	/// but still shake the bar and count for the combo.
	/// </summary>
	public static int NumberOfEggsHit = 0;
    static ParticleSystem ExplodeEffectInstance;
    /// <summary>
    /// Both shared effects are spawned once, by the first duck that needs them, then moved and
    /// replayed by every duck.
    /// </summary>
    static ParticleSystem TargetEffectInstance = null;

	Rigidbody AllMighty;
	
	public void PlayAnimationOnTouch (Vector3 target, Rigidbody creator) 
	{
		AllMighty = creator;
		
		transform.position = target + Vector3.up * 15;
		if (TargetEffectInstance == null)
		{		                    
		TargetEffectInstance = TargetEffect.Spawn();
		}
		TargetEffectInstance.transform.position = target;
		TargetEffectInstance.Play();
		
		rigidbody.rotation = Quaternion.identity;
		rigidbody.AddTorque(0,0,5);
		// LeT it fall nice
        rigidbody.AddForce(0,-50,0);    
		
		audio.clip = FlySound[UnityEngine.Random.Range(0, FlySound.Length)];
		audio.pitch = Random.Range(0.7f, 1);
		audio.Play();
	}
	void OnCollisionEnter(Collision collision) 
        {
        if (collision.transform.tag == "Egg" && collision.rigidbody != AllMighty)
            {
                if (NumberOfEggsHit<MaxDamage)
                {
                NumberOfEggsHit++;
                collision.rigidbody.transform.GetComponent<EggController>().healthReduce(new EggController.HealthReductionMessage(Damage, collision.contacts[0].point));
                }
                // The hit is credited to the side that owns the duck.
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
            DestroyMe();
            }
        else if (collision.transform.tag == "Ground" || collision.transform.tag == "Border")
            {
            DestroyMe();
            }
        else if (collision.transform.tag == "SuperPowerEgg")
            {
            PenguenKamikazeHandler penguin = collision.transform.GetComponent<PenguenKamikazeHandler>();
            if (penguin!=null)
                penguin.DestroyMe();

            } 
        }

	public void DestroyMe()
		{
        // Explosion sound at volume 1 with a random pitch from 0.5 to 1.
        NGUITools.PlaySound(ExplodeSound, 1, UnityEngine.Random.Range (0.5f, 1));
        if (ExplodeEffectInstance == null)
            {		                    
            ExplodeEffectInstance = ExplodeEffect.Spawn();
            }
        ExplodeEffectInstance.transform.position = transform.position;
        ExplodeEffectInstance.Play();
		
		this.Recycle();
		}
		
	
}

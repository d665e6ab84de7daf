/*
 * A kamikaze penguin that rises out of the ground for its owning egg and then moves under physics.
 * RaiseFromEarth hides it below the target spot, tweens it up and hands it to physics when the
 * tween ends. While it touches Ground-tagged colliders, Update nudges it upright and makes it hop
 * when it leans far enough. An enemy egg takes Damage and the penguin explodes. A penguin of
 * another owner explodes together with this one.
 */
using UnityEngine;

public class PenguenKamikazeHandler : MonoBehaviour {
	public Texture EnemyTexture;
	public float Damage;
	private Rigidbody AllMighty;
	private bool OnGround;
	public ParticleSystem ExplodeEffect;
    public float AngleToJump = 30;
    public float JumpSpeedMax, JumpSpeedMin;
	/// <summary>
	/// Shared by every penguin: spawned on the first explosion, then moved and replayed for each
	/// later one.
	/// </summary>
	private static ParticleSystem ExplodeEffectInstance;
	public float MinDistToJump=5;
    const float TurnPowerGround = 3.5f;
    public float RecoverPower = 3;
    private readonly Vector3 torqueVector = new Vector3(0,0,1);
    private float currentRotationTorqueValue;

	public void RaiseFromEarth(Rigidbody Mighty,Vector3 RaisedPos, float delay, bool isUser)
		{
		rigidbody.isKinematic = true;
        transform.position = RaisedPos + Vector3.down * 4;
		
		
		iTween.MoveTo(gameObject, iTween.Hash("position", RaisedPos, 
            "easetype", "easeInOutSine","time", 0.8f,"ignoretimescale", false, 
            "delay", delay));
		
		
		AllMighty = Mighty;
		// Runs when the rise ends (delay plus the 0.8-second tween); physics stays kinematic until
		// then so the tween alone moves it.
		Invoke("HandleOverGround", delay+0.8f);
		audio.pitch = Random.Range(0.5f,1.5f);
		audio.PlayDelayed(delay);
		
		if (!isUser)
			{
			MeshRenderer rend = GetComponentInChildren<MeshRenderer>();
			rend.materials[0].mainTexture = EnemyTexture;
			}
		
		}
		
	void HandleOverGround()
		{
		
		rigidbody.isKinematic = false;
        rigidbody.AddTorque(0, 0, 2);
		rigidbody.AddForce(0,50,0);
		}
	
	void Update()
		{
		if (OnGround && gameObject!=null && !rigidbody.isKinematic)
            {
            // always try to stay on your bottom :)
            ControlOnTheGroundRotation(0);
			if (Mathf.Abs(AllMighty.transform.position.x - transform.position.x ) > MinDistToJump)
				{
				float angleZ = transform.rotation.eulerAngles.z;
				// eulerAngles.z lies in 0..360; this maps it to -180..180, e.g. 350 becomes -10.
				if (angleZ > 180)
                    angleZ -= 360;
                // Hops when leaning past AngleToJump with a negative angle while the owner lies at
                // larger x, or with a positive angle while the owner lies at smaller x. The upward
                // force is random between JumpSpeedMin and JumpSpeedMax.
                if ((angleZ < -AngleToJump && AllMighty.transform.position.x > transform.position.x) || (angleZ > AngleToJump && AllMighty.transform.position.x < transform.position.x)) 
					{
					rigidbody.AddForce(0, UnityEngine.Random.Range(JumpSpeedMin,JumpSpeedMax), 0);
					}
				}
            }
		}
	
		
	void OnCollisionEnter(Collision collision) 
		{
		if (collision.collider.tag == "Ground")
			{
			OnGround = true;
			}
		else
			if (collision.transform.tag == "Egg" && collision.rigidbody != AllMighty)
				{
                collision.rigidbody.transform.GetComponent<EggController>().healthReduce(new EggController.HealthReductionMessage(Damage, collision.contacts[0].point));
                    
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
           else
               if (collision.transform.GetComponent<PenguenKamikazeHandler>()!=null && AllMighty != collision.transform.GetComponent<PenguenKamikazeHandler>().AllMighty)
                    {
                     collision.transform.GetComponent<PenguenKamikazeHandler>().DestroyMe();
                     DestroyMe();   
                    }
		}
	
	public void DestroyMe()
		{
		
        if (ExplodeEffectInstance == null)
            {		                    
            ExplodeEffectInstance = ExplodeEffect.Spawn();
            }
        ExplodeEffectInstance.transform.position = transform.position;
        ExplodeEffectInstance.Play();
        
        this.Recycle();
		}
	
    void OnCollisionExit(Collision collision)
        {
        if (collision.collider.tag == "Ground")
            {
            OnGround = false;
            }
        }

    public void ControlOnTheGroundRotation(float rotationDegreeInZ)
        {
        if (rigidbody)
            {
            float thisAngle = transform.localRotation.eulerAngles.z;
            if (thisAngle < 0)
                thisAngle += 360.0f;

			// Signed difference to the target, wrapped into -180..180; with target 0 and angle
			// 350, the raw -350 becomes 10.
			float degreeDiff = (rotationDegreeInZ - thisAngle);
			if (degreeDiff < -180)
				degreeDiff += 360;
			else
				if (degreeDiff > 180)
					degreeDiff -= 360;
            // Scaled to -1..1 and negated: a difference of 10 gives about -0.056. Mathfx.Berp
            // blends this into the stored value at 0.1 on each call, so the torque changes
            // gradually.
            var wantedTorq = -1*degreeDiff / 180.0f;

            currentRotationTorqueValue = Mathfx.Berp(currentRotationTorqueValue, wantedTorq, 0.1f);            
            ControlOnTheGround(currentRotationTorqueValue);
            }
        }

	public void ControlOnTheGround(float torqueAmount)
		{
        if (rigidbody)
            {
            torqueAmount = Mathf.Clamp(torqueAmount, -1, 1);

            // put the agent on the ground with the given rotation
            // we need a horizontal torq motion to ensure this            
            if (torqueAmount != 0)
                {
                        // For example, an amount of -0.056 gives about 1.94 about z (3.5 × 10 ×
                        // 0.056). With the default RecoverPower of 3, the multiplier below raises
                        // it to about 5.8; it applies when the amount and the z spin have opposite
                        // signs. Mathf.Sign(0) is 1, so zero spin counts as positive.
                        var torq = torqueVector * TurnPowerGround * -torqueAmount * 10.0f;
                        // torque will be activated in opposite direction if sing different
                        if (Mathf.Sign(torqueAmount) * Mathf.Sign(rigidbody.angularVelocity.z)==-1)
                            torq*=RecoverPower;
    
                        rigidbody.AddTorque(torq);
                }
            }
		}
}

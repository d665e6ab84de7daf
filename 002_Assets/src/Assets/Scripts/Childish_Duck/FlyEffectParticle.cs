/*
 * Drives the particle systems found on this object and its children as one fly effect. Start
 * collects them. StartEffect turns emission on and plays them unless the device is low end.
 * StopEffect only turns emission off.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyEffectParticle : FlyEffectHelper {
	private	ParticleSystem[] particles;
	
	void Start()
		{		                
		List <ParticleSystem> parts =new  List <ParticleSystem>(GetComponents<ParticleSystem>());
		parts.AddRange(GetComponentsInChildren<ParticleSystem>());
		particles = parts.ToArray();
		}
	
	public override void StartEffect()
		{
        if (StoreManager.IsLowEndDevice())
            return;
		
		foreach (ParticleSystem s in particles)
			{
			s.enableEmission = true;
			s.Play();
			}
		}
		
	
	
	public override void StopEffect()
		{	
		if (particles!=null)
			foreach (ParticleSystem s in particles)
				s.enableEmission = false;
		}
	
}

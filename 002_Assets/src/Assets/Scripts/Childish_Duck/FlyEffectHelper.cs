/*
 * Base fly effect whose start and stop hooks do nothing until overridden.
 */
using UnityEngine;

public class FlyEffectHelper : MonoBehaviour {
	
	public virtual void StartEffect()
		{
		}
		
	public virtual void StopEffect()
		{	
		}
	
}

/*
 * Shows this object on start unless the device is low end, and hides it on stop.
 */
using UnityEngine;

public class FlyEffectChicken : FlyEffectHelper {
	
	public override void StartEffect()
		{
        if (StoreManager.IsLowEndDevice())
            return;
        gameObject.SetActive(true); 
		}
		
	public override void StopEffect()
		{	
		gameObject.SetActive(false);
		}
	
}

/*
 * Moves this object after a target in FixedUpdate. With the offset setter it stays locked to the
 * target's position plus that offset. With the one-argument setter it eases 30% of the way toward
 * the target's X and Y each step, keeps its own Z, and disables itself after 2.5 seconds.
 */
using UnityEngine;
 
public class SimpleStalker : MonoBehaviour {
 
	private bool		isXYFollow;
	private Vector3		newPosition;
	private Vector3		offsetFollow;
	public Transform 	transformToFollow;

 	public void SetTranformToFallow(Transform tranformFollow, Vector3 offsetFollowing)
	{
		newPosition = tranformFollow.position;
		transformToFollow = tranformFollow;
		offsetFollow = offsetFollowing;
	}
	
	public void SetTranformToFallow(Transform tranformFollow)
	{
		// Freeze the Z coordinate.
		newPosition = tranformFollow.position;
		isXYFollow = true;
		transformToFollow = tranformFollow;
		this.Invoke("DisableAfterSomeTime" , 2.5f);
		
	}
 
	void FixedUpdate () 
	{
        	if(transformToFollow)
		{
			
			if(isXYFollow)
			{
				newPosition = Vector3.Lerp(newPosition, new Vector3(transformToFollow.position.x,transformToFollow.position.y,transform.position.z), 0.3f);
				transform.position = newPosition;
			}
			else
			{
				transform.position = transformToFollow.position + offsetFollow;
			}
		}
	}
	private void DisableAfterSomeTime()
	{
		this.enabled = false;
	}
}

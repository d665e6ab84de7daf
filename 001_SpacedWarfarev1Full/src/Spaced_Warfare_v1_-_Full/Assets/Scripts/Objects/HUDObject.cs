/*
 * Per-target state shared with the HUD managers. Renderer callbacks keep visible current. IsValid
 * caches the camera distance and sets valid only for active objects strictly inside the distance
 * window. The styles write screen position, scale and angle into the public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class HUDObject : MonoBehaviour
{
	public bool valid;

	public bool visible;

	public bool visibleOnUpdate;

	public float x;

	public float y;

	public float scale;

	public float angle;

	public float distanceFromCamera;

	private Transform cameraTransform;

	public void Awake()
	{
		cameraTransform = Camera.mainCamera.transform;
	}

	public void OnBecameVisible()
	{
		visible = true;
	}

	public void OnBecameInvisible()
	{
		visible = false;
	}

	public virtual bool IsValid(Vector2 boundDistance)
	{
		distanceFromCamera = Vector3.Distance(transform.position, cameraTransform.position);
		return valid = gameObject.active && distanceFromCamera > boundDistance.x && distanceFromCamera < boundDistance.y;
	}

	public virtual Vector3 GetPosition()
	{
		return transform.position;
	}

	public virtual void Main()
	{
	}
}

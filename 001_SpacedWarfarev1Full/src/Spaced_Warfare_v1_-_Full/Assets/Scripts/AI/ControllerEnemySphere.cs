/*
 * Pushes its rigidbody randomly across the horizontal plane. Every four seconds it picks a
 * direction with x and z each in [-1, 1], then applies it each physics step scaled by mass, so
 * acceleration is ten times the direction whatever the mass.
 */
using System;
using UnityEngine;

[Serializable]
public class ControllerEnemySphere : MonoBehaviour
{
	private float massRigidbody;

	private float forceMultiplier = 10f;

	private Vector3 forceOnAxes = new Vector3(1f, 0f, 1f);

	private Vector3 forceAppliedDirection;

	private int forceDirectionChangeInSeconds = 4;

	private bool isSetDirection;

	public void Start()
	{
		massRigidbody = rigidbody.mass;
	}

	public void Update()
	{
	}

	public void FixedUpdate()
	{
		// isSetDirection blocks a second pick on the next step, and any step without a pick clears
		// it.
		if (Time.time % forceDirectionChangeInSeconds < Time.deltaTime && !isSetDirection)
		{
			forceAppliedDirection = Vector3.Scale(forceOnAxes, new Vector3(UnityEngine.Random.Range(-1f, 1f), 0f, UnityEngine.Random.Range(-1f, 1f)));
			isSetDirection = true;
		}
		else
		{
			isSetDirection = false;
		}
		rigidbody.AddForce(forceAppliedDirection * massRigidbody * forceMultiplier, ForceMode.Force);
	}

	public virtual void Main()
	{
	}
}

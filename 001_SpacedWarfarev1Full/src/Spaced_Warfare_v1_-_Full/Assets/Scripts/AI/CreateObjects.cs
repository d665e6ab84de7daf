/*
 * Spawns copies of gameObjectToCreate at a fixed rate. Each copy is placed at
 * positionOfCreatedObject plus a random offset between zero and positionRandomMultiplier on each
 * axis, then tagged and registered with the web or standard HUD manager so it gets a marker.
 */
using System;
using UnityEngine;

[Serializable]
public class CreateObjects : MonoBehaviour
{
	public bool isForWEB;

	public GameObject gameObjectToCreate;

	public Vector3 positionOfCreatedObject;

	public Vector3 positionRandomMultiplier;

	public int limitNumberOfOjbect = -1;

	private int currentNumberOfObject;

	public string tagOfGameObject = "Enemy";

	public float frequencyObjectsCreate = 1f;

	public bool isCreatingObjects = true;

	private float timeLastObjectCreated;

	public void Start()
	{
	}

	public void Update()
	{
		// Spawns only when enabled, once 1 / frequencyObjectsCreate seconds have passed (frequency
		// 2 means every 0.5 s), and while under the limit. A negative limit means no limit.
		if (!isCreatingObjects || !(Time.time > timeLastObjectCreated + 1f / frequencyObjectsCreate) || (currentNumberOfObject >= limitNumberOfOjbect && limitNumberOfOjbect >= 0))
		{
			return;
		}
		timeLastObjectCreated = Time.time;
		GameObject gameObject = UnityEngine.Object.Instantiate(gameObjectToCreate, positionOfCreatedObject + Vector3.Scale(positionRandomMultiplier, new Vector3(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value)), Quaternion.identity) as GameObject;
		gameObject.tag = tagOfGameObject;
		currentNumberOfObject++;
		if (isForWEB)
		{
			HUDManagerWEB.AddTargetObject(gameObject);
		}
		else
		{
			HUDManager.AddTargetObject(gameObject);
		}
	}

	public virtual void Main()
	{
	}
}

/*
 * Runs the same marker pipeline as the web manager over a list of configurations. Each
 * configuration has its own tags, target list, item limit, two styles and switches enabling each
 * style. Each frame it validates, positions and sorts every configuration's targets, and OnGUI
 * draws the first maxItemsToShow valid ones in each. Sorting uses the distance cached by IsValid,
 * and GetTargetPositions returns the positions of leading on-screen targets for a tag.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class HUDManager : MonoBehaviour
{
	[NonSerialized]
	public static HUDManager instance;

	public HUDConfiguration[] hudConfigurationList = new HUDConfiguration[0];

	public static HUDManager GetInstance()
	{
		// The found instance is cached, and the scene is searched only while the field is null.
		if (instance == null)
		{
			instance = (FindObjectOfType(typeof(HUDManager)) as HUDManager);
			if (instance == null)
			{
				instance = new HUDManager();
			}
		}
		return instance;
	}

	public static void AddTargetObject(GameObject @object)
	{
		HUDManager manager = HUDManager.GetInstance();
		// An object whose tag appears in several configurations gets one HUDObject per match, each
		// listed in its own configuration.
		foreach (HUDConfiguration configuration in manager.hudConfigurationList)
		{
			foreach (string tag in configuration.targetTags)
			{
				if (!(tag == @object.tag))
				{
					continue;
				}
				HUDObject[] previousObjects = (HUDObject[])configuration.targetObjects.Clone();
				configuration.targetObjects = new HUDObject[configuration.targetObjects.Length + 1];
				for (int k = 0; k < previousObjects.Length; k++)
				{
					configuration.targetObjects[k] = previousObjects[k];
				}
				configuration.targetObjects[previousObjects.Length] = (@object.AddComponent("HUDObject") as HUDObject);
			}
		}
	}

	public static void RefreshTargetList()
	{
		Debug.Log("RefreshTargetList");
		HUDManager manager = HUDManager.GetInstance();
		foreach (HUDConfiguration configuration in manager.hudConfigurationList)
		{
			ArrayList arrayList = new ArrayList();
			foreach (HUDObject hudObject in configuration.targetObjects)
			{
				if (hudObject != null)
				{
					arrayList.Add(hudObject);
				}
			}
			configuration.targetObjects = (HUDObject[])(arrayList.ToArray(typeof(HUDObject)));
		}
	}

	public static void ChangeSniperMode(bool isSniperMode)
	{
		HUDManager manager = HUDManager.GetInstance();
		foreach (HUDConfiguration configuration in manager.hudConfigurationList)
		{
			configuration.targetVisible._isSniperMode = isSniperMode;
			configuration.targetInvisible._isSniperMode = isSniperMode;
		}
	}

	public void Start()
	{
		foreach (HUDConfiguration configuration in hudConfigurationList)
		{
			ArrayList arrayList = new ArrayList();
			foreach (string tag in configuration.targetTags)
			{
				GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(tag);
				for (int k = 0; k < taggedObjects.Length; k++)
				{
					// Visibility callbacks reach only components on the object that owns the
					// renderer. So the HUDObject goes on the object itself or, failing that, on a
					// descendant found by GetComponentInChildren. Objects with neither are logged
					// and not tracked.
					if (taggedObjects[k].renderer)
					{
						arrayList.Add(taggedObjects[k].AddComponent(typeof(HUDObject)) as HUDObject);
					}
					else
					{
						Renderer childRenderer = taggedObjects[k].GetComponentInChildren(typeof(Renderer)) as Renderer;
						if (childRenderer)
						{
							arrayList.Add(childRenderer.gameObject.AddComponent(typeof(HUDObject)) as HUDObject);
						}
						else
						{
							Debug.LogError("There should be a renderer for HUD to work " + taggedObjects[k]);
						}
					}
				}
			}
			configuration.targetObjects = (HUDObject[])(arrayList.ToArray(typeof(HUDObject)));
			configuration.targetVisible.Start();
			configuration.targetInvisible.Start();
		}
	}

	public void Update()
	{
		foreach (HUDConfiguration configuration in hudConfigurationList)
		{
			bool hasDestroyedObjects = false;
			if (configuration.targetObjects != null)
			{
				foreach (HUDObject hudObject in configuration.targetObjects)
				{
					if (hudObject == null)
					{
						hasDestroyedObjects = true;
					}
					else if (configuration.isVisibleHUDAvailable && hudObject.visible)
					{
						hudObject.visibleOnUpdate = hudObject.visible;
						if (hudObject.IsValid(configuration.targetVisible._boundDistance))
						{
							configuration.targetVisible.SetTarget(hudObject);
							configuration.targetVisible.CheckAreas(hudObject);
						}
					}
					else if (configuration.isInvisibleHUDAvailable && !hudObject.visible)
					{
						hudObject.visibleOnUpdate = hudObject.visible;
						if (hudObject.IsValid(configuration.targetInvisible._boundDistance))
						{
							configuration.targetInvisible.SetTarget(hudObject);
							configuration.targetInvisible.CheckAreas(hudObject);
						}
					}
				}
				if (hasDestroyedObjects)
				{
					// RefreshTargetList cleans every configuration, which leaves the sort below
					// free of null entries.
					RefreshTargetList();
				}
				if (configuration.isVisibleHUDAvailable)
				{
					configuration.targetVisible.Update();
				}
				if (configuration.isInvisibleHUDAvailable)
				{
					configuration.targetInvisible.Update();
				}
				if (configuration.targetObjects.Length > 1)
				{
					System.Array.Sort<HUDObject>(configuration.targetObjects, SortByDistance);
				}
			}
		}
	}

	public void OnGUI()
	{
		foreach (HUDConfiguration configuration in hudConfigurationList)
		{
			// A null list is skipped, and drawing waits until after frame 2.
			for (int j = 0; configuration.targetObjects != null && j < configuration.targetObjects.Length && j < configuration.maxItemsToShow && Time.frameCount > 2; j++)
			{
				if (!configuration.targetObjects[j].valid)
				{
					continue;
				}
				// Draw rotates the GUI matrix, so it is saved here and restored after each marker.
				Matrix4x4 matrix = GUI.matrix;
				if (configuration.isVisibleHUDAvailable && configuration.targetObjects[j].visibleOnUpdate)
				{
					configuration.targetVisible.Draw(configuration.targetObjects[j]);
				}
				else if (configuration.isInvisibleHUDAvailable && !configuration.targetObjects[j].visible)
				{
					configuration.targetInvisible.Draw(configuration.targetObjects[j]);
				}
				GUI.matrix = matrix;
			}
		}
	}

	public void OnApplicationQuit()
	{
		instance = null;
	}

	public virtual int SortByDistance(HUDObject o1, HUDObject o2)
	{
		if (o1.valid == o2.valid)
		{
			if (o1.visible == o2.visible)
			{
				// Uses the distance cached by the last IsValid call instead of recomputing it.
				// Objects skipped in a frame keep their older distance.
				float difference = o1.distanceFromCamera - o2.distanceFromCamera;
				if (difference > 0f)
				{
					return 1;
				}
				if (difference < 0f)
				{
					return -1;
				}
				return 0;
			}
			if (!o1.visible)
			{
				return 1;
			}
			return -1;
		}
		if (!o1.valid)
		{
			return 1;
		}
		return -1;
	}

	public virtual UnityScript.Lang.Array GetTargetPositions(string tagForTarget)
	{
		UnityScript.Lang.Array positions = new UnityScript.Lang.Array();
		foreach (HUDConfiguration configuration in hudConfigurationList)
		{
			foreach (string tag in configuration.targetTags)
			{
				if (!(tag == tagForTarget))
				{
					continue;
				}
				for (int k = 0; k < configuration.maxItemsToShow && k < configuration.targetObjects.Length; k++)
				{
					// The sort places invalid entries last, so the first one ends this
					// configuration's scan.
					if (!configuration.targetObjects[k].valid)
					{
						break;
					}
					if (configuration.targetObjects[k].visible)
					{
						positions.push(configuration.targetObjects[k].GetPosition());
					}
				}
			}
		}
		return positions;
	}

	public virtual void Main()
	{
	}
}

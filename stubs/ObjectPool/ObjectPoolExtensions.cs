// Working replacement for the object-pool extensions (CreatePool/Spawn/Recycle): recycled instances are deactivated and reused; unpooled ones are instantiated and destroyed.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	/// <summary>Pooled prefab → its recycled (inactive) instances.</summary>
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	/// <summary>Instance spawned from a pooled prefab → that prefab.</summary>
	static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

	static ObjectPoolExtensions() { Player.ResetHooks += () => { pools.Clear(); spawned.Clear(); }; }

	public static void CreatePool<T>(this T prefab) where T : Component
	{
		if (!pools.ContainsKey(prefab.gameObject)) pools[prefab.gameObject] = new List<GameObject>();
	}

	public static T Spawn<T>(this T prefab) where T : Component => Spawn(prefab, Vector3.zero, Quaternion.identity);
	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component => Spawn(prefab, position, Quaternion.identity);

	/// <summary>A recycled instance, at the position with no parent, or else a new one.</summary>
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		GameObject key = prefab.gameObject;
		if (!pools.TryGetValue(key, out var free)) return (T)Object.Instantiate(prefab, position, rotation);
		free.RemoveAll(g => !g);
		T obj;
		if (free.Count > 0)
		{
			GameObject g = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			g.transform.parent = null;
			g.transform.localPosition = position;
			g.transform.localRotation = rotation;
			g.SetActive(true);
			obj = g.GetComponent<T>();
		}
		else obj = (T)Object.Instantiate(prefab, position, rotation);
		spawned[obj.gameObject] = key;
		return obj;
	}

	/// <summary>Back to its pool (deactivated, no parent); an object that was never pooled is destroyed.</summary>
	public static void Recycle<T>(this T obj) where T : Component
	{
		GameObject g = obj.gameObject;
		if (spawned.TryGetValue(g, out var key) && pools.TryGetValue(key, out var free))
		{
			if (free.Contains(g)) return;
			g.SetActive(false);
			g.transform.parent = null;
			free.Add(g);
		}
		else Object.Destroy(g);
	}
}

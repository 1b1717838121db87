/*
 * Keeps a singleton pool of reusable prefab instances keyed by resource name. GetInstance reuses a
 * released instance when one exists, or instantiates from a cached prefab loaded through
 * Resources. It then activates the instance and tags it with its name. ReleaseInstance files the
 * instance under that name and deactivates it. With preloading, a coroutine hides the instance,
 * draws each submesh once, and then releases it back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
	private static GameObjectPool instance;
	
	/// <summary>
	/// Holds free instances per prefab name; empty lists are removed, so a present key means at
	/// least one instance is free.
	/// </summary>
	private Dictionary<string,List<APoolable>> gameObjects = new Dictionary<string, List<APoolable>>();
	
	/// <summary>
	/// Caches loaded prefabs so Resources.Load runs at most once per name.
	/// </summary>
	private Dictionary<string,GameObject> prefabs = new Dictionary<string, GameObject>();
	
	public static GameObjectPool Instance
	{
		get 
		{
			// If no pool exists yet, one is created on a new host object on first access.
			if(instance == null)
			{
				GameObject container = new GameObject("GameObjectPool");
				instance = container.AddComponent<GameObjectPool>();
			}
			return instance;
		}
	}
	
	private void Awake()
	{
		// A pool placed in the scene replaces the static instance when it wakes.
		instance = this;
	}
	
	private void OnDestroy()
	{
		gameObjects.Clear();
		prefabs.Clear();
		instance = null;
	}

	public GameObject GetInstance(string prefabName, bool isPreload)
	{
		XProfiler.Instance.StartProfiling("GetInstance " + prefabName);
		GameObject go;
		
		APoolable poolable;
		if(gameObjects.ContainsKey(prefabName))
		{
			// Clean it - now when we reuse objects precaching and such become an issue!
			poolable = gameObjects[prefabName][0];
			gameObjects[prefabName].RemoveAt(0);
			if(gameObjects[prefabName].Count == 0)
				gameObjects.Remove(prefabName);
		}
		else
		{
			if(!prefabs.ContainsKey(prefabName)) 
				GetPrefab(prefabName);
			
			go = Instantiate(prefabs[prefabName]) as GameObject;
			poolable = go.GetComponent<APoolable>();
		}
		
		XProfiler.Instance.StopProfiling("GetInstance " + prefabName, true);
		poolable.Activate();
		// The name is recorded on the instance so that ReleaseInstance knows which list to file it
		// under.
		poolable.prefabName = prefabName;
		if(isPreload)
			StartCoroutine(PreloadRoutine(poolable));
		return poolable.gameObject;
	}
	
	public GameObject GetPrefab(string prefabName)
	{
		XProfiler.Instance.StartProfiling("GetPrefab " + prefabName);
		GameObject ret;
		if(prefabs.ContainsKey(prefabName))
		{
			ret = prefabs[prefabName];
		}
		else
		{
			ret = Resources.Load(prefabName) as GameObject;
			prefabs.Add(prefabName, ret);
		}
		XProfiler.Instance.StopProfiling("GetPrefab " + prefabName, true);
		return ret;
	}
	
	public void ReleaseInstance(APoolable poolable)
	{
		if(!gameObjects.ContainsKey(poolable.prefabName))
		{
			List<APoolable> list = new List<APoolable>();
			list.Add(poolable);
			gameObjects.Add(poolable.prefabName, list);
		}
		else
			gameObjects[poolable.prefabName].Add(poolable);
		
		// Deactivation follows filing, so a pooled instance is always inactive until GetInstance
		// activates it again.
		poolable.gameObject.SetActiveRecursively(false);
	}
	
	private IEnumerator PreloadRoutine(APoolable poolable)
	{
		// Setup layer so its not visible
		int layer = poolable.gameObject.layer;
		// The original layer is saved first and restored after the warm-up frames.
		poolable.gameObject.SetLayerRecursively(LayerMask.NameToLayer("Preload"));
		// Disable AI so it doesn't do Unfair Stuff
		poolable.GetComponent<Unit>().Behaviour.enabled = false;
		
		// Force the sprite to draw each submesh to ensure it's loaded to the GPU
		XSprite sprite = poolable.GetComponent<Unit>().Sprite.GetComponent<XSprite>();
		for(int i=0; i < sprite.materials.Length; i++)
		{
			if(sprite.materials[i] != null)
			{
				sprite.SubMesh = i;
				// The routine waits one frame per non-null material so that each submesh is drawn
				// at least once.
				yield return 0;
			}
		}

		poolable.GetComponent<Unit>().Behaviour.enabled = true;
		poolable.gameObject.SetLayerRecursively(layer);
		// A preloaded instance goes straight back to the free list.
		ReleaseInstance(poolable);
	}
	
}

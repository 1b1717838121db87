/*
 * Base for pooled components: Activate re-enables the object tree then runs Init, and Release
 * hands the component back to the shared pool.
 */
using UnityEngine;

public abstract class APoolable : MonoBehaviour, IPoolable
{
	public string prefabName;
	
	protected abstract void Init();
	
	public void Activate()
	{
		gameObject.SetActiveRecursively(true);
		Init();
	}
	
	public void Release()
	{
		GameObjectPool.Instance.ReleaseInstance(this);
	}
}

using UnityEngine;

public static class GameObjectExtenstions
{
	public static void SetLayerRecursively(this GameObject go, int layer)
	{
		SetLayerRecursively(go.transform, layer);
	}
	
	private static void SetLayerRecursively(Transform go, int layer)
	{
		go.gameObject.layer = layer;
		foreach(Transform child in go)
		{
			SetLayerRecursively(child, layer);
		}
	}
	
}

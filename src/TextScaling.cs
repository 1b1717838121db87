using UnityEngine;

public class TextScaling : MonoBehaviour {

  // Use this for initialization
	void Start () {
  
	}
	
	// Update is called once per frame
	void Update () {
    // Logs world-space collider bounds every frame; needs a collider on this object.
    Debug.Log(collider.bounds);
	}
}

using UnityEngine;

public class FindChildTest : MonoBehaviour {

  // Use this for initialization
	void Start () {
    // The leading slash searches from the scene root, not this transform's children, and logs null
    // if nothing matches.
    Debug.Log(transform.Find("/PurchasedPopup"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

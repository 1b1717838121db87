using UnityEngine;

public class TestGlobalSettings : MonoBehaviour {

  // Use this for initialization
	void Start () {
    // Reads entry 2 only; this throws if that entry does not exist.
    Debug.Log(GlobalSettings.WeaponUvs[2]);
	}

	// Update is called once per frame
	void Update () {
	
	}
}

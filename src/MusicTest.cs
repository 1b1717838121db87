using UnityEngine;

public class MusicTest : MonoBehaviour {

  // Use this for initialization
	void Start () {
    // Survives scene loads so playback continues across scenes.
    DontDestroyOnLoad(gameObject);

    // IsSoundOn is read only once, at Start.
    if(GameDataManager.IsSoundOn) {
      audio.Play();
    }
	}

	// Update is called once per frame
	void Update () {
	
	}
}

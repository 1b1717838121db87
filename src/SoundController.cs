/*
 * Exposes the most recently awakened instance through Instance and mirrors the user profile's
 * soundEffectsOn flag into AudioListener.pause, pausing all audio when it is off. This happens at
 * Start and on each SetSound call.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {
	

	private static SoundController instance;
	
	public static SoundController Instance { get{ return instance; } }



void Awake(){
		
		instance = this;

	}

	// Use this for initialization
	void Start(){
	
	bool isSFXon=GameDataManager.Instance.userProfile.soundEffectsOn;
        
	if (isSFXon==true){
			AudioListener.pause = false;
     }else{
			AudioListener.pause = true;
        }
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	
	
	
	
	
	/// <summary>
	/// Applies the current profile setting to AudioListener.pause.
	/// </summary>
	public void SetSound(){
	bool isSFXon=GameDataManager.Instance.userProfile.soundEffectsOn;
     
	if (isSFXon==true){
            
			AudioListener.pause = false;
     }else{
			
			AudioListener.pause = true;
        }
	}
}

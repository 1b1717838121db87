/*
 * Runs the main menu. Start, a coroutine, takes the profile, starts music and shows the welcome
 * popup once after a profile update. It shows or moves the banner ad for non-premium users and
 * opens the town-screen tutorial when flagged. While the tutorial window is active, the four main
 * buttons' colliders are off and presses only advance it; finishing clears the flag and turns them
 * back on. Other presses load the matching menu scene and light the highlight whose name contains
 * the action without "Button".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuController : AXMenuActionListener {
	
	public UserProfile profile;
	public GameObject highlights;
	public GameObject tutorialWindow;
	public GameObject welcomePopup;
	
	private bool showTutorial = false;
	public GameObject[] tutorialHighlights;
	
	int tutorialState = 0;
	string[] tutorialText;
	GameObject currentHighlight = null;
	
	public float showTextDuration = 4;
	
	public AudioClip backgroundMusic;
	
	IEnumerator Start() {
		
		if(GameDataManager.Instance != null) {
			profile = GameDataManager.Instance.userProfile;
		} else {
			// Without a GameDataManager, the profile assigned on the component is used and its
			// language applied to the dictionary.
			GameDictionary.Language = profile.language;
		}
		
		if(MusicController.Instance != null)
			MusicController.Instance.Play(backgroundMusic);
		
		XMenuController.isSoundOn = profile.soundEffectsOn;
		
		Debug.Log("Start mainmenu");
		
		// The flag is cleared at once, so the welcome popup appears only on the first visit after
		// a profile update.
		if(GameDataManager.isUpdatedProfile) {
			welcomePopup.SetActiveRecursively(true);
			GameDataManager.isUpdatedProfile = false;
		}
		
		if(! GameDataManager.IsPremiumUser) {
			if(!GetComponent<TapjoyWrapper>().HasBannerView()) {
				GetComponent<TapjoyWrapper>().ShowBannerAd(new Vector2(0.5f,0),TapjoyWrapper.PivotPosition.TopCenter);
			} else {
				GetComponent<TapjoyWrapper>().SetBannerAdPosition(new Vector2(0.5f,0),TapjoyWrapper.PivotPosition.TopCenter,true);
			}
			
			if(GameDataManager.Instance != null) {
				GetComponent<TapjoyWrapper>().GetFeaturedApp();
			}
			
		}
		
		if(tutorialWindow != null) {
			tutorialText = GameDictionary.GetLines(DictKey.tutorials);
			tutorialWindow.SetActiveRecursively(GameDataManager.ShowTownscreenTutorial);
			
			if(tutorialWindow.active) {
				EnableButtons(false);
			}
			
				
		} else {
			Debug.Log("No Tutorial window?");
		}
		
		Debug.Log("tutorial: "+GameDataManager.ShowTownscreenTutorial);
		
		// With the tutorial, its first text is shown and button labels are hidden right away.
		// Otherwise labels stay visible for showTextDuration seconds first.
		if(GameDataManager.ShowTownscreenTutorial && tutorialWindow != null) {
			tutorialWindow.GetComponentInChildren<XMenuLabel>().Text = tutorialText[tutorialState];
		} else {
			yield return new WaitForSeconds(showTextDuration);
		}
		
		
		SetButtonTextVisible(false);
		
	}
	
	void EnableButtons(bool state) {
		GameObject.Find("ButtonAchievements/Background").collider.enabled = state;
		GameObject.Find("ButtonUpgrades/Background").collider.enabled = state;
		GameObject.Find("ButtonProfile/Background").collider.enabled = state;
		GameObject.Find("ButtonPlay/Background").collider.enabled = state;
	}
	
	void AdvanceTutorial() {
		tutorialState++;
		
		// The tutorial runs for as many steps as tutorialHighlights has entries. tutorialText must
		// have at least that many lines.
		if(tutorialState >= tutorialHighlights.Length) {
			tutorialWindow.SetActiveRecursively(false);
			GameDataManager.ShowTownscreenTutorial = false;
			EnableButtons(true);
			return;
		}
		
		tutorialWindow.GetComponentInChildren<XMenuLabel>().Text = tutorialText[tutorialState];
		
		if(currentHighlight != null)
			currentHighlight.SetActiveRecursively(false);
		// A null highlight entry shows nothing for that step. The previous highlight was already
		// hidden above.
		if(tutorialHighlights[tutorialState] != null) {
			currentHighlight = tutorialHighlights[tutorialState];
			currentHighlight.SetActiveRecursively(true);
		}
	}
	
	public override void ButtonPressed (XMenuButton button)
	{
		
		Debug.Log("ButtonPressed: "+button.action);
		
		// Tutorial and welcome actions are handled before the active-tutorial check, so they work
		// while the other buttons are blocked.
		if(button.action == "ButtonContinueTutorial") {
			AdvanceTutorial();
			
		} else if (button.action == "CloseWelcomePopup") {
			welcomePopup.SetActiveRecursively(false);
		}
				
		if(tutorialWindow != null && tutorialWindow.active) {
			return;
		}
		
		switch(button.action) {
		case "ButtonAchievements":
			LoadLevel.Load("XAchievementsMenu",false);
		break;
		case "ButtonUpgrades":
			LoadLevel.Load("XShopMenu",false);
		break;
		case "ButtonProfile":
			LoadLevel.Load("XProfileMenu",false);
		break;
		case "ButtonPlay":
			LoadLevel.Load("XMapMenu",false);
		break;
		case "BackButton":
			Debug.Log("Quit Application");
			Application.Quit();
		break;
		}
		
		// Strips "Button" from the action, so "ButtonPlay" lights any highlight child whose name
		// contains "Play" and hides the rest.
		if(!GameDataManager.ShowTownscreenTutorial) {
			int numHighlights = highlights.transform.childCount;
			string searchStr = button.action.Replace("Button",string.Empty);
			
			for(int i = 0; i < numHighlights; ++i) {
				Transform curHighlight = highlights.transform.GetChild(i);
				if(curHighlight.name.Contains(searchStr))
					curHighlight.gameObject.SetActiveRecursively(true);
				else
					curHighlight.gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	void SetButtonTextVisible(bool state) {
		XMenuButton[] buttons = FindObjectsOfType(typeof(XMenuButton)) as XMenuButton[];
		
		foreach(XMenuButton button in buttons) {
			// Buttons are found on every call, so any XMenuButton in the scene is affected,
			// including ones added after Start.
			button.IsTextHidden = !state;
		}
		
	}
	
}

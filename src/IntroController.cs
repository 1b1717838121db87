/*
 * Plays the intro. A coroutine steps through the splash objects and then moves through the
 * submenus, while a level bundle downloads in parallel through LevelCaching. When the download
 * ends, the handler marks success and either shows "done" and schedules the auto-load, or reveals
 * the skip button. If not connected, it flags the failure and shows a warning. Update advances
 * submenus on click and mirrors download progress on the last one. Language buttons set the
 * language and advance. Skip and the auto-load both wait for the download, clear showIntro and
 * load the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IntroController : AXMenuActionListener {
	
	/// <summary>
	/// Frame of the last submenu change. Update ignores clicks in that same frame, so the click
	/// that caused a change cannot also advance.
	/// </summary>
	int lastFrame = 0;
	
	public GameObject[] submenus;
	public GameObject[] splashes;
	int menuIndex = 0;

	int splashIndex = 0;
	public float splashTime = 2;
	
	public XmenuProgressBar progressBar;
	public GameObject warningPopup;
	public GameObject skipButton;
	
	public string bundleName = "CompleteBundleTest";
	public float autoLoadDelay = 2;
	bool finishedLoading = false;
	bool hasDownloadFailed = false;
	bool isSkipping = false;
	
	// Use this for initialization
	void Start () {
		
		StartCoroutine(SplashRoutine());
		
		LevelCaching.Instance.Finished += new System.EventHandler(HandleLevelCachingInstanceFinished);
		LevelCaching.Instance.DownloadBundle(bundleName);
		
		MusicController.Instance.IsMusicOn = GameDataManager.IsMusicOn;
		
	}
	
	void HandleLevelCachingInstanceFinished (object sender, System.EventArgs e)
	{
		if((sender as LevelCaching).Success) {
			
			Debug.Log("load finished");
			
			finishedLoading = true;
			
			// A visible progress bar means the user already reached the last submenu, so loading
			// continues after autoLoadDelay. Otherwise skip is offered only once past the language
			// submenu.
			if(progressBar.gameObject.active) {
				progressBar.DictKey = DictKey.LabelDone;
				StartCoroutine(AutoLoadRoutine(autoLoadDelay));
			} else if (menuIndex > 1 ) {
				skipButton.SetActiveRecursively(true);
			}
			
		} else {
			if(!(sender as LevelCaching).isConnected) {
				hasDownloadFailed = true;
				warningPopup.SetActiveRecursively(true);
			}
		}
		
		// Removing a freshly built delegate works because delegate equality compares the target
		// and the method, so the handler runs once per subscription.
		LevelCaching.Instance.Finished -= new System.EventHandler(HandleLevelCachingInstanceFinished);
		
	}

	// Update is called once per frame
	void Update () {
		if(!isSkipping && Input.GetButtonDown("Fire1") && Time.frameCount > lastFrame) {
			
			// Clicks advance only from index 2 up to the one before last. Submenus 0 and 1 move on
			// through the splash routine or the language buttons.
			if(menuIndex > 1 && menuIndex < submenus.Length -1) {
				NextSubmenu();
			} else if(menuIndex == submenus.Length - 1 && finishedLoading ) {
				StopAllCoroutines();
				LoadLevel.Load("XMainGameMenu",false);
			}
		}
		
		// Runs only while on the last submenu and the download is still running without a failure.
		// It keeps the bar visible and in step with LevelCaching.
		if(menuIndex == (submenus.Length-1) && !finishedLoading && !hasDownloadFailed) {
			if(!progressBar.gameObject.active ) {
				progressBar.gameObject.SetActiveRecursively(true);
			}
			
			progressBar.Progress = LevelCaching.Instance.Progress;
		} 
		
	
	}
	
	public override void ButtonPressed (XMenuButton button)
	{
		switch(button.name) {
			case "ButtonEnglish":
				GameDataManager.Language = GameLanguages.ENGLISH;
				GameDataManager.Instance.userProfile.didSetLanguage = true;
				NextSubmenu();
				break;
			case "ButtonGerman":
				GameDataManager.Language = GameLanguages.GERMAN;
				GameDataManager.Instance.userProfile.didSetLanguage = true;
				NextSubmenu();
			break;
			case "ButtonSkip":
				StartCoroutine(AutoLoadRoutine(0));
				isSkipping = true;
			break;
			case "ButtonClose":
					Debug.Log("quitting application");
				Application.Quit();
			break;
			
		}
		
	}
	
	void NextSubmenu() {
		
		// With showIntro off, the first advance after the splashes goes straight to the main menu
		// load instead of opening submenus.
		if(menuIndex == 0 && !GameDataManager.Instance.userProfile.showIntro) {
			StartCoroutine(AutoLoadRoutine(0));
		} else {
		
			lastFrame = Time.frameCount;
			
			// Post-increment hides the current submenu and then moves the index to the next.
			submenus[menuIndex++].SetActiveRecursively(false);
			
			// A language already chosen skips submenu 1, so the index goes from 0 to 2.
			if(menuIndex == 1 && GameDataManager.Instance.userProfile.didSetLanguage) {
				++menuIndex;
			}
			
			if(menuIndex == 2 && finishedLoading) {
				skipButton.SetActiveRecursively(true);
			} else if(menuIndex == (submenus.Length-1)) {
				skipButton.SetActiveRecursively(false);
			}
		
			submenus[menuIndex].SetActiveRecursively(true);
		}
	}
	
	IEnumerator SplashRoutine() {
		
		splashes[splashIndex].SetActiveRecursively(true);
		
		yield return new WaitForSeconds(splashTime);
		
		
		// The first splash is already shown. Each pass swaps to the next one and waits splashTime,
		// so n splashes take n × splashTime seconds.
		while(splashIndex < (splashes.Length-1)) {
			
			splashes[splashIndex].SetActiveRecursively(false);
			splashIndex++;
			splashes[splashIndex].SetActiveRecursively(true);
			yield return new WaitForSeconds(splashTime);
			
			// After a failed download the routine stops here and never calls NextSubmenu, leaving
			// the warning popup in front.
			if(hasDownloadFailed) {
				yield break;
			}
		}
		
		NextSubmenu();
	}
	
	IEnumerator AutoLoadRoutine(float delay) {
		yield return new WaitForSeconds(delay);
		
		// yield return 0 resumes on the next frame, so the bar updates every frame until the
		// Finished handler sets finishedLoading.
		while(!finishedLoading) {
			if(!progressBar.gameObject.active) {
				progressBar.gameObject.SetActiveRecursively(true);
			}
			
			progressBar.Progress = LevelCaching.Instance.Progress;
			
			yield return 0;
		}
		
		GameDataManager.Instance.userProfile.showIntro = false;
		LoadLevel.Load("XMainGameMenu",false);
		
	} 
	
}

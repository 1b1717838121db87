/*
 * Runs the achievements screen. On start it reads the achievement texts, takes the profile from
 * GameDataManager when one exists, hides the shields of achievements not yet earned, and places
 * the banner ad for non-premium users. Pressing a shield shows its text. The list button opens the
 * list and colours each entry by earned state, and cancel restores the shields and the banner
 * position.
 */
using UnityEngine;

public class AchievmentsController : AXMenuActionListener {
	
	public UserProfile profile;
	public GameObject achievementList;
	public Vector2 bannerPosition;
	public TapjoyWrapper.PivotPosition bannerPivot;
	private string[] achievementsText;
	
	void Start() {
		achievementsText = GameDictionary.GetLines(DictKey.achievements);
		
		if(GameDataManager.Instance != null) {
			profile = GameDataManager.Instance.userProfile;
		}
		
		SetupSymbols();
		
		if(!profile.isPremiumUser)
			GetComponent<TapjoyWrapper>().SetBannerAdPosition(bannerPosition,bannerPivot,true);
	}
	
	public void SetupSymbols() {
		
		// The last Achievements enum value gets no shield. Shield names are 1-based, so index i
		// maps to the object "ButtonShield"+(i+1).
		int numAchievements = System.Enum.GetValues(typeof(Achievements)).Length - 1;
		
		for(int i = 0; i < numAchievements; ++i) {
			if(!profile.achievements[i])
				GameObject.Find("ButtonShield"+(i+1)).SetActiveRecursively(false);
		}
	
	}
	
	public override void ButtonPressed (XMenuButton button)
	{
		if(button.action.Contains("ButtonShield")) {
			// The action name carries the 1-based shield number: "ButtonShield3" becomes "3", so
			// index 2 is used into achievementsText.
			int index = int.Parse(button.action.Replace("ButtonShield",string.Empty)) - 1;
			GameObject.Find("LabelAcheiveText").GetComponent<XMenuLabel>().Text = achievementsText[index];
		}
		
		switch(button.action) {
			case "BackButton":
				LoadLevel.Load("XMainGameMenu",false);
			break;
			
			case "ButtonAchievementList":
				achievementList.SetActiveRecursively(true);
				SetupList();
				if(!profile.isPremiumUser)
					GetComponent<TapjoyWrapper>().SetBannerAdPosition(new Vector2(0,0),TapjoyWrapper.PivotPosition.TopLeft,true);
				break;
			
			case "ButtonCancel":
				SetupSymbols();
				if(!profile.isPremiumUser)
					GetComponent<TapjoyWrapper>().SetBannerAdPosition(bannerPosition,bannerPivot,true);
			break;
			
		}
			
	}
	
	private void SetupList() {
		
		for(int i = 0; i < profile.achievements.Length;++i) {
			// Earned entries are drawn white and others gray. Every entry in profile.achievements
			// needs a matching "LabelAcheiveText"+(i+1) object.
			Color color = (profile.achievements[i]) ? Color.white : Color.gray;
			GameObject.Find("LabelAcheiveText"+(i+1)+"/Text").renderer.material.color = color;
		}
		
	}
	
}

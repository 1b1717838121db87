using UnityEngine;

// The controller of the XWinLoseMenu scene (shown after a level, with FinalScore).
public class WinLoseController : AXMenuActionListener {
	
	public override void ButtonPressed(XMenuButton button) {
		if(button.action == "BackButton")
			LoadLevel.Load("XMainGameMenu", false);
	}
	
	// reports the profile's earned achievements and its high score to Game Center
	public static void UpdateGameCenter(UserProfile profile) {
		if(!profile.wantsGameCenter)
			return;
		
		for(int i = 0; i < profile.achievements.Length; ++i) {
			if(profile.achievements[i])
				GameCenterWrapper.ReportAchievement(((Achievements)i).ToString(), 100);
		}
		GameCenterWrapper.ReportScore(profile.highScore);
	}
}

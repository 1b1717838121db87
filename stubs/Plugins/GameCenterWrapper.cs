// Stand-in for the Game Center plugin, written from the game's calls (WinLoseController, ShopController).
// It keeps what was reported and counts how often the achievements were shown.
using System.Collections.Generic;

public static class GameCenterWrapper {
	
	public static Dictionary<string, float> achievements = new Dictionary<string, float>();	// id -> percent complete
	public static long score;
	public static int achievementsShown;
	
	public static void ReportAchievement(string id, float percentComplete) {
		achievements[id] = percentComplete;
	}
	
	public static void ReportScore(long value) {
		score = value;
	}
	
	public static void ShowAchievements() {
		achievementsShown++;
	}
}

// Stand-in for Unity's engine (UnityEngine): Time, advanced by the player loop.
namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		// 0 pauses: deltaTime is 0, WaitForSeconds and Invoke wait.
		public static float timeScale = 1;
	}
}

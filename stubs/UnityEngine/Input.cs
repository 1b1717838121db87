// Stand-in for Unity's engine (UnityEngine): Input, read from what the host set in Player.
namespace UnityEngine {
	public static class Input {
		// Fire1 went down / up in this frame.
		internal static bool down, up;

		public static Vector3 mousePosition { get { return Player.mousePosition; } }
		public static Touch[] touches { get { return Player.touches; } }
		public static Touch GetTouch(int index) { return Player.touches[index]; }
		public static bool GetButton(string buttonName) { return buttonName == "Fire1" && Player.mouseDown; }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && down; }
		public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && up; }
		public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? Player.scroll : 0; }
		public static bool GetKeyDown(KeyCode key) { return Player.keys.Contains(key); }
	}

	public struct Touch {
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum TouchPhase {
		Began,
		Moved,
		Ended = 3
	}

	public enum KeyCode {
		Escape = 27
	}
}

// Stand-in for Unity's engine (UnityEngine): Debug prints to the console and keeps the lines in Player.log.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string kind, object message) {
			string line = kind + (message == null ? "Null" : message.ToString());
			Player.log.Add(line);
			Console.WriteLine(line);
		}
	}
}

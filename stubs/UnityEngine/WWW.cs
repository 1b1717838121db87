// Stand-in for Unity's engine (UnityEngine): asset bundle downloads without a network: offline they fail unless cached.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class WWW {
		// Downloads in progress, advanced once per frame by the player.
		internal static List<WWW> running = new List<WWW>();
		string key;
		float step;

		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public AssetBundle assetBundle { get; private set; }

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			WWW www = new WWW { key = url + "#" + version };
			www.step = Caching.cached.Contains(www.key) ? 0.1f : Player.frameTime / 6;
			if (Application.internetReachability == NetworkReachability.NotReachable && !Caching.cached.Contains(www.key)) {
				www.error = "Cannot load " + url + ": no internet connection";
				www.isDone = true;
			} else
				running.Add(www);
			return www;
		}

		// From the cache in ten frames, else a download of six seconds (longer than the intro's splashes) that is cached.
		internal void Step() {
			progress += step;
			if (progress < 0.999f)
				return;
			progress = 1;
			isDone = true;
			assetBundle = new AssetBundle { name = key };
			Caching.cached.Add(key);
			Caching.Save();
			running.Remove(this);
		}
	}

	// Kept in "<PlayerPrefs file>.cache", one bundle a line, so that it outlives the run (in memory only without a file).
	public static class Caching {
		internal static HashSet<string> cached = new HashSet<string>();
		static string file;

		public static bool CleanCache() {
			cached.Clear();
			Save();
			return true;
		}
		public static bool IsVersionCached(string url, int version) {
			return cached.Contains(url + "#" + version);
		}

		internal static void Save() {
			if (file != null)
				File.WriteAllLines(file, cached);
		}
		// Starts from the cache beside the PlayerPrefs file (none if it is missing or prefsFile is null).
		internal static void Load(string prefsFile) {
			file = prefsFile == null ? null : prefsFile + ".cache";
			cached = file != null && File.Exists(file) ? new HashSet<string>(File.ReadAllLines(file)) : new HashSet<string>();
		}
	}

	public class AssetBundle : Object {
	}
}

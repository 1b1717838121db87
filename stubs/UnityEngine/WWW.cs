// Stand-in for Unity's engine (UnityEngine): asset bundle downloads without a network: offline they fail unless cached.
using System.Collections.Generic;

namespace UnityEngine {
	public class WWW {
		// Downloads in progress, advanced once per frame by the player.
		internal static List<WWW> running = new List<WWW>();
		string key;

		public float progress { get; private set; }
		public bool isDone { get; private set; }
		public string error { get; private set; }
		public AssetBundle assetBundle { get; private set; }

		public static WWW LoadFromCacheOrDownload(string url, int version) {
			WWW www = new WWW { key = url + "#" + version };
			if (Application.internetReachability == NetworkReachability.NotReachable && !Caching.cached.Contains(www.key)) {
				www.error = "Cannot load " + url + ": no internet connection";
				www.isDone = true;
			} else
				running.Add(www);
			return www;
		}

		// Ten frames from start to finish; a finished download is cached.
		internal void Step() {
			progress += 0.1f;
			if (progress < 0.999f)
				return;
			progress = 1;
			isDone = true;
			assetBundle = new AssetBundle { name = key };
			Caching.cached.Add(key);
			running.Remove(this);
		}
	}

	public static class Caching {
		internal static HashSet<string> cached = new HashSet<string>();

		public static bool CleanCache() {
			cached.Clear();
			return true;
		}
		public static bool IsVersionCached(string url, int version) {
			return cached.Contains(url + "#" + version);
		}
	}

	public class AssetBundle : Object {
	}
}

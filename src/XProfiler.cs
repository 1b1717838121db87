using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

// Measures how long pieces of code take (real time).
public class XProfiler {
	
	static XProfiler instance;
	
	Dictionary<string, Stopwatch> watches = new Dictionary<string, Stopwatch>();
	
	public static XProfiler Instance {
		get {
			if(instance == null)
				instance = new XProfiler();
			return instance;
		}
	}
	
	public void StartProfiling(string name) {
		watches[name] = Stopwatch.StartNew();
	}
	
	public void StopProfiling(string name, bool log) {
		StopProfiling(name, log, 0);
	}
	
	// logs the time if log is set and it took at least thresholdSec
	public void StopProfiling(string name, bool log, float thresholdSec) {
		double seconds = watches[name].Elapsed.TotalSeconds;
		watches.Remove(name);
		if(log && seconds >= thresholdSec)
			Debug.Log(name + ": " + seconds.ToString("0.0000") + " s");
	}
}

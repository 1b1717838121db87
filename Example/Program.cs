using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The Unity player's part: registers the scenes and prefabs, loads the intro scene and runs frames on the input of a
// script (a file, else standard input), one command a line:
//   tap <name or path>    tap an active object (its collider, or its child's, such as a button's Background)
//   tapat <x> <y>         tap a screen point (pixels, origin at the bottom left of 960x640)
//   drag <x1> <y1> <x2> <y2>   press at 1, move over 5 frames, release at 2
//   gui <button text>     click an OnGUI button          scroll <amount>   turn the mouse wheel
//   escape                press Escape                    wait <seconds>    run frames for that long
//   screen                print the scene's name, its visible texts and what can be tapped
//   quit                  quit the application            # ...             a comment
// Options: --prefs <file> (PlayerPrefs file, default prefs.txt, so the profile persists between runs), --offline.
// Debug output is printed as it comes. At the end of the input the player quits (the scripts get OnApplicationQuit).
public static class Program {
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	public static int Main(string[] args) {
		string prefs = "prefs.txt", script = null;
		for (int i = 0; i < args.Length; i++)
			if (args[i] == "--prefs")
				prefs = args[++i];
			else if (args[i] == "--offline")
				Application.internetReachability = NetworkReachability.NotReachable;
			else
				script = args[i];
		Scenes.RegisterAll();
		Player.prefsFile = prefs;
		Player.LoadScene(Scenes.First);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while (!Player.quit && (line = input.ReadLine()) != null) {
			line = line.Trim();
			if (line == "" || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			try {
				Do(line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
				Console.WriteLine("error: bad arguments: " + line);
			}
		}
		if (!Player.quit)
			Application.Quit();
		return 0;
	}

	static void Do(string line) {
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0]) {
		case "tap":
			Tap(rest);
			break;
		case "tapat":
			Player.Tap(Point(w, 1));
			break;
		case "drag":
			Vector3 from = Point(w, 1), to = Point(w, 3);
			Player.mousePosition = from;
			Player.mouseDown = true;
			Player.Frame();
			for (int i = 1; i <= 5; i++) {
				Player.mousePosition = Vector3.Lerp(from, to, i / 5f);
				Player.Frame();
			}
			Player.mouseDown = false;
			Player.Frame();
			break;
		case "gui":
			Player.ClickGui(rest);
			break;
		case "scroll":
			Player.scroll = float.Parse(w[1], inv);
			Player.Frame();
			break;
		case "escape":
			Player.PressKey(KeyCode.Escape);
			Player.Frame();
			break;
		case "wait":
			Player.Run(float.Parse(w[1], inv));
			break;
		case "screen":
			Screen();
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("error: unknown command: " + w[0]);
			break;
		}
	}

	static Vector3 Point(string[] w, int i) {
		return new Vector3(float.Parse(w[i], inv), float.Parse(w[i + 1], inv), 0);
	}

	// Like GameObject.Find, but the name must be that of exactly one active object.
	static void Tap(string path) {
		string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
		List<GameObject> found = ((Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			.Where(t => t.name == parts[0] && (!path.StartsWith("/") || t.parent == null))
			.Select(t => parts.Length == 1 ? t : t.Find(parts[1])).Where(t => t != null && t.gameObject.active)
			.Select(t => t.gameObject).ToList();
		if (found.Count != 1) {
			Console.WriteLine(found.Count == 0 ? "error: no active object " + path : "error: " + found.Count + " active objects are " + path);
			return;
		}
		Collider collider = found[0].collider ?? found[0].GetComponentInChildren<Collider>();
		if (collider == null)
			Console.WriteLine("error: " + path + " has no collider");
		else
			Player.Tap(collider.gameObject);
	}

	// The visible texts (a shadow's repeat left out) and the objects with an enabled collider that rays can hit.
	static void Screen() {
		Console.WriteLine("--- screen: " + Application.loadedLevelName + " ---");
		string last = null;
		foreach (string text in Player.ScreenTexts()) {
			if (text != last)
				Console.WriteLine(string.Join(" | ", text.Split('\n').Select(l => l.Trim())));
			last = text;
		}
		IEnumerable<string> tappable = ((Collider[])UnityEngine.Object.FindObjectsOfType(typeof(Collider)))
			.Where(c => c.enabled && c.gameObject.layer != LayerMask.NameToLayer("Ignore Raycast"))
			.Select(c => c.GetComponent<PromoteClick>() != null ? c.transform.parent.name : c.name).Distinct();
		Console.WriteLine("tappable: " + string.Join(" ", tappable));
	}
}

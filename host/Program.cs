/*
 * Builds the game's levels, loads level 0 (the menu), then treats each line of standard input as
 * one command that drives the frame loop. A command advances frames, sets mouse, key or touch
 * input, sends a message to a named GameObject, or prints the visible UI and active objects. Input
 * state set by one command stays in place for the frames that later commands run. Saved
 * preferences are written once standard input ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: registers the scenes, loads the menu, then runs frames and feeds input as the lines
/// on standard input say. --prefs FILE keeps the saved results in FILE.
/// </summary>
public static class Program
{
	public static void Main (string[] args)
	{
		// A `--prefs` with no word after it is skipped, because the loop stops one word before the
		// end.
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args [i] == "--prefs") PlayerPrefs.useFile (args [i + 1]);
		}
		Scenes.register ();
		// `Scenes.register` must come first: `loadLevel` looks the builder up by index and fails
		// on an index nobody registered.
		Engine.loadLevel (0);
		string line;
		while ((line = Console.ReadLine ()) != null) {
			run (line);
		}
		// Unity writes the preferences when the application quits.
		PlayerPrefs.Save ();
	}

	static float number (string text)
	{
		return float.Parse (text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// One command: wait, tap, key, mouse, touch, message or show.
	/// </summary>
	public static void run (string line)
	{
		string[] words = line.Trim ().Split (new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string command = words [0];
		if (command == "wait" && words.Length == 2) {
			// Seconds become whole frames, rounded up, and at least one frame runs. With frameStep
			// 1/60, "wait 0.5" gives 30 frames; the 0.001 keeps float error such as 30.000002 from
			// rounding up to 31. "wait 0" still runs 1 frame.
			int frames = Math.Max (1, (int)Math.Ceiling (number (words [1]) / Engine.frameStep - 0.001f));
			for (int i = 0; i < frames; i++) {
				Engine.frame ();
			}
		} else if (command == "tap" && words.Length >= 2) {
			// A word that is not a number makes `int.Parse` (or `number`) throw, and nothing in
			// Main catches it.
			tap (words [1], words.Length > 2 ? int.Parse (words [2]) : 1);
		} else if (command == "key" && words.Length == 2 && words [1] == "escape") {
			Input.pressKey (KeyCode.Escape);
		} else if (command == "mouse" && words.Length >= 3) {
			Input.mousePosition = new Vector3 (number (words [1]), number (words [2]), 0);
			// "down" holds the button and any other fourth word releases it; with no fourth word
			// the button keeps its state.
			if (words.Length > 3) Input.mouseButton = words [3] == "down";
		} else if (command == "touch" && words.Length % 2 == 1) {
			Touch[] fingers = new Touch[words.Length / 2];
			for (int i = 0; i < fingers.Length; i++) {
				fingers [i] = finger (number (words [1 + 2 * i]), number (words [2 + 2 * i]), TouchPhase.Moved);
			}
			Input.touches = fingers;
		} else if (command == "message" && words.Length >= 3) {
			// The remaining words are rejoined with single spaces, so runs of spaces or tabs in
			// the text collapse.
			message (words [1], words [2], words.Length > 3 ? string.Join (" ", words, 3, words.Length - 3) : "");
		} else if (command == "show" && words.Length == 1) {
			show ();
		} else {
			Console.WriteLine ("unknown command: " + line);
		}
	}

	static Touch finger (float x, float y, TouchPhase phase)
	{
		Touch t = new Touch ();
		t.position = new Vector2 (x, y);
		t.tapCount = 1;
		t.phase = phase;
		return t;
	}

	/// <summary>
	/// A finger lifts off the middle of the n-th visible button showing the image, for one frame.
	/// </summary>
	static void tap (string image, int n)
	{
		foreach (UIObject e in UIToolkit.visibleElements ()) {
			UIButton b = e as UIButton;
			// `n` counts down over the matching buttons. With n = 2 the first match leaves n at 1
			// and is passed over, and the second is tapped. An n of 0 or less taps the first
			// match.
			if (b == null || (b.image != image && b.image != image + ".png") || --n > 0) continue;
			Touch[] held = Input.touches;
			// UI positions hold y as minus the distance from the top, and touches count y from the
			// bottom. On a 480-high screen, a 64-high button at 100 from the top gets y = 480 −
			// 100 − 32 = 348.
			Input.touches = new Touch[] { finger (b.position.x + b.width / 2, Screen.height + b.position.y - b.height / 2, TouchPhase.Ended) };
			Engine.frame ();
			// The earlier fingers come back after the one-frame lift, so a touch that a prior
			// command set is not lost.
			Input.touches = held;
			return;
		}
		Console.WriteLine ("no visible button " + image);
	}

	static void message (string objectName, string method, string text)
	{
		foreach (GameObject go in Engine.objects) {
			if (go.name != objectName) continue;
			// Only the first object with that name gets the message.
			go.SendMessage (method, text);
			return;
		}
		Console.WriteLine ("no GameObject " + objectName);
	}

	static void show ()
	{
		Console.WriteLine ("level " + Application.loadedLevel);
		foreach (UIObject e in UIToolkit.visibleElements ()) {
			UISprite s = e as UISprite;
			// Newlines are escaped so that each element prints on one line, and y is negated back
			// to pixels from the top.
			string what = s != null ? s.image : "\"" + ((UITextInstance)e).text.Replace ("\n", "\\n") + "\"";
			Console.WriteLine ("ui " + what + " at " + e.position.x + "," + (-e.position.y) + " size " + e.width + "x" + e.height);
		}
		Camera camera = Camera.main;
		foreach (GameObject go in Engine.objects) {
			if (!go.activeSelf) continue;
			string line = "object " + go.name + " at " + go.transform.position;
			if (camera != null) {
				Vector3 p = camera.WorldToScreenPoint (go.transform.position);
				line += " screen " + Math.Round (p.x) + "," + Math.Round (p.y);
			}
			Renderer r = go.renderer;
			if (r != null && r.material != null) line += " material " + r.material.name + " (" + r.material.shader.name + ")";
			Console.WriteLine (line);
		}
	}
}

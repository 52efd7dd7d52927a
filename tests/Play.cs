using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine, like Unity's, is one per process: tests take turns.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// A run of the start: its scenes, its own input commands, fresh saved results and what it prints.
/// </summary>
public class Play : IDisposable
{
	string prefs = Path.GetTempFileName ();
	StringWriter output = new StringWriter ();
	TextWriter console = Console.Out;

	public Play (params string[] saved)
	{
		File.WriteAllLines (prefs, saved);
		PlayerPrefs.useFile (prefs);
		Input.touches = new Touch[0];
		Input.mouseButton = false;
		Time.timeScale = 1;
		UnityEngine.Random.seed = 7;
		Console.SetOut (output);
		Scenes.register ();
	}

	public Play level (int index)
	{
		Engine.loadLevel (index);
		return this;
	}

	public Play run (params string[] lines)
	{
		foreach (string line in lines) {
			Program.run (line);
		}
		return this;
	}

	/// <summary>
	/// What the start printed since the last call.
	/// </summary>
	public string said ()
	{
		string text = output.ToString ();
		output.GetStringBuilder ().Clear ();
		return text;
	}

	public List<string> shown ()
	{
		List<string> images = new List<string> ();
		foreach (UIObject e in UIToolkit.visibleElements ()) {
			UISprite s = e as UISprite;
			images.Add (s != null ? s.image : ((UITextInstance)e).text);
		}
		return images;
	}

	/// <summary>
	/// The screen pixel of a world point, as the mouse and touch commands take it.
	/// </summary>
	public static string pixel (Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (world);
		return p.x.ToString (CultureInfo.InvariantCulture) + " " + p.y.ToString (CultureInfo.InvariantCulture);
	}

	public static int count (string text, string part)
	{
		return text.Split (part).Length - 1;
	}

	public static T find<T> () where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T> ();
	}

	public void Dispose ()
	{
		Console.SetOut (console);
		File.Delete (prefs);
	}
}

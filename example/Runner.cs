/*
 * Reads commands one line at a time and turns each into passing frames, input state or a button
 * click. After every line it prints a one-line snapshot of what is active. Run builds the scene
 * once, then loops until input ends, the application quits or Controller.instance is gone. Type
 * acts on the first word of a line, and Show walks the active objects.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: starts the game scene and turns typed lines into time, clicks, keys, tilt,
/// touches and push notifications, printing what is on screen after each line.
/// </summary>
public static class Runner
{
	public static void Main (string[] args)
	{
		Run (Console.In, Console.Out, args.Contains ("story"));
	}

	public static void Run (TextReader input, TextWriter output, bool storyMode)
	{
		// Redirected so that Console.WriteLine calls from Type, print and Debug.Log go to the same
		// writer as the snapshots.
		Console.SetOut (output);
		// The story map sets the flag before it loads this scene.
		Controller.isStoryMode = storyMode;
		// Reset because Quit leaves it false, which would otherwise end a later Run at once.
		Application.isPlaying = true;
		Scene.Build ();
		string _line;
		// Controller.instance is tested through the bool operator, so a destroyed instance also
		// ends the loop.
		while (Application.isPlaying && Controller.instance && (_line = input.ReadLine ()) != null) {
			// A blank line gives no words, so nothing happens, but a snapshot still prints.
			Type (_line.Split (' ', StringSplitOptions.RemoveEmptyEntries));
			output.WriteLine (Show ());
		}
		if (Application.isPlaying)
			Application.Quit ();
	}

	static void Type (string[] words)
	{
		float _seconds;
		if (words.Length == 0)
			return;
		// Seconds are rounded to whole 1/30 s frames: "0.5" runs 15 frames and "0.01" runs none.
		if (float.TryParse (words [0], NumberStyles.Float, CultureInfo.InvariantCulture, out _seconds)) {
			Time.Pass (_seconds);
		} else if (words [0] == "Escape") {
			// Time.Pass clears the key after this one frame, so GetKeyDown sees Escape in a single
			// Update.
			Input.keyDown = KeyCode.Escape;
			Time.Pass (1f / 30f);
		} else if (words [0] == "tilt") {
			// Only x is set, and it stays until the next tilt line; a tilt line without a number
			// throws.
			Input.acceleration = new Vector3 (float.Parse (words [1], CultureInfo.InvariantCulture), 0f, 0f);
		} else if (words [0] == "touch") {
			// "touch 300" holds a press at x = 300, which is left of the 540 midpoint of the
			// 1080-wide screen; a bare "touch" releases it.
			Input.mouseHeld = words.Length > 1;
			if (Input.mouseHeld)
				Input.mousePosition = new Vector3 (float.Parse (words [1], CultureInfo.InvariantCulture), 0f, 0f);
		} else if (words [0] == "push") {
			// The message is the whole line; each later word is split at its first '=' into a key
			// and a value.
			OneSignal.Receive (string.Join (" ", words), words.Skip (1).Select (w => w.Split ('=', 2)).ToDictionary (p => p [0], p => (object)p [1]));
		} else if (words [0] == "quit") {
			Application.Quit ();
		} else {
			// Find sees only active objects, so a button under a hidden panel reports "not on
			// screen".
			GameObject _go = GameObject.Find (words [0]);
			Button _button = _go ? _go.GetComponent<Button> () : null;
			if (_button && _button.interactable)
				_button.onClick.Invoke ();
			else
				Console.WriteLine ("not on screen: " + words [0]);
		}
	}

	static string Show ()
	{
		string _screen = "screen:";
		foreach (GameObject _go in Resources.FindObjectsOfTypeAll<GameObject> ().Where (g => g.activeInHierarchy)) {
			Text _text = _go.GetComponent<Text> ();
			Button _button = _go.GetComponent<Button> ();
			if (_text)
				_screen += " " + _go.name + "=\"" + _text.text.Replace ("\n", "\\n") + "\"";
			// A Text that also has a Button is listed twice: once with its text and once by name.
			if ((_button && _button.interactable) || _go.GetComponent<Image> ())
				_screen += " " + _go.name;
		}
		if (AudioListener.pause)
			_screen += " sound-off";
		GameObject _player = StaticParams.player;
		if (_player) {
			Vector3 _position = _player.transform.position;
			_screen += string.Format (CultureInfo.InvariantCulture, " {0} at ({1:0.0}, {2:0.0}, {3:0.0}) {4}", _player.name, _position.x, _position.y, _position.z, _player.GetComponent<Animator> ().state);
		}
		return _screen;
	}
}

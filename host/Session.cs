// Host: plays the Unity player's part. It starts the first scene, runs frames on a simulated
// clock and carries out typed commands: tap, type, key, wait, screen, server, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Each command ends once its frames have run. Tap and type run no frame of their own; key runs
	/// one, and wait runs as many as its time covers. Objects are addressed by their full hierarchy
	/// path.
	/// </summary>
	public class Session
	{
		/// <summary>
		/// Each simulated frame advances the clock by a fixed 0.05 seconds.
		/// </summary>
		public const float FRAME = 0.05f;
		readonly Action<string> output;

		public Session(Action<string> output)
		{
			this.output = output;
			// Output and the scene builder are set before the first LoadLevel, so the first scene
			// can be built and can log.
			Engine.Output = output;
			Engine.SceneBuilder = Scenes.Build;
			WWW.Hosts.Add(FB.GraphPicture);
			Application.LoadLevel(Scenes.Order[0]);
			// A zero-length first frame runs once the first scene is loaded.
			Engine.Frame(0f);
		}

		internal static GameObject[] Roots() { return Engine.Roots(); }

		/// <summary>
		/// Carries out one command; false once the game has quit.
		/// </summary>
		public bool Run(string line)
		{
			line = line.Trim();
			int space = line.IndexOf(' ');
			// Only the first space splits: "type Canvas/Chat/ChatBox hi there" gives "type" and
			// "Canvas/Chat/ChatBox hi there".
			string command = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
			try
			{
				switch (command)
				{
					case "tap": Tap(rest); break;
					case "type": Type(rest); break;
					case "key":
						// A name that is not a KeyCode makes Enum.Parse throw, and the catch below
						// reports it.
						Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest));
						Engine.Frame(FRAME);
						break;
					case "wait":
						// The half-frame margin absorbs float drift. "wait 1" runs 20 frames,
						// since t goes 0, 0.05, … 0.95, each below 0.975, and "wait 0" runs none.
						for (float t = 0; t < float.Parse(rest, CultureInfo.InvariantCulture) - FRAME / 2; t += FRAME) Engine.Frame(FRAME);
						break;
					case "screen": output(Screen()); break;
					// The first argument is the message type and the rest are its values. For
					// example, server Join "a b" 3 true sends type "Join" with "a b", 3 and true.
					case "server": PlayerIOClient.Server.SendToTables(PlayerIOClient.Message.Create(Arguments(rest)[0] as string, Arguments(rest).Skip(1).ToArray())); break;
					case "quit":
						Engine.Quit();
						return false;
					// A blank line is ignored.
					case "": break;
					default: output("Unknown command: " + command + " (tap, type, key, wait, screen, server, quit)"); break;
				}
			}
			catch (Exception e)
			{
				// A failing command is only reported, and the loop goes on.
				output("Exception: " + e.Message);
			}
			// The result turns false once the game has asked to quit, even from a command other
			// than quit.
			return !Application.quitRequested;
		}

		void Tap(string path)
		{
			GameObject go = Visible(path);
			UnityEngine.UI.Button button = go == null ? null : go.GetComponent<UnityEngine.UI.Button>();
			// Tap only acts on a visible object with an interactable UI button, and it reports
			// each miss instead of throwing.
			if (button == null) output("No button to tap at " + path);
			else if (!button.interactable) output(path + " is not interactable");
			else button.onClick.Invoke();
		}

		void Type(string rest)
		{
			int space = rest.IndexOf(' ');
			string path = space < 0 ? rest : rest.Substring(0, space);
			GameObject go = Visible(path);
			InputField field = go == null ? null : go.GetComponent<InputField>();
			if (field == null) output("No input field at " + path);
			else field.text = space < 0 ? string.Empty : rest.Substring(space + 1);
		}

		static object[] Arguments(string text)
		{
			return Regex.Matches(text, "\"([^\"]*)\"|(\\S+)").Select(m =>
			{
				// Quoted text stays a string even when it looks like a number. Unquoted text
				// becomes an int, then a bool, and otherwise stays a string.
				if (m.Groups[1].Success) return m.Groups[1].Value;
				int i;
				bool b;
				if (int.TryParse(m.Value, out i)) return i;
				if (bool.TryParse(m.Value, out b)) return (object)b;
				return m.Value;
			}).ToArray();
		}

		/// <summary>
		/// An active object that no closed panel hides.
		/// </summary>
		static GameObject Visible(string path)
		{
			GameObject go = GameObject.Find(path);
			// An object is hidden if it or any of its ancestors has an animator in a closing
			// state; a path that finds nothing also gives null.
			for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
				if (Closed(t.gameObject)) return null;
			return go;
		}

		static bool Closed(GameObject go)
		{
			Animator a = go.GetComponent<Animator>();
			// A state counts as closed when it contains "Close" anywhere, so "CloseLoginPanel" and
			// "ExitPanelClose" both hide.
			return a != null && a.state.Contains("Close");
		}

		/// <summary>
		/// The scene name, then each shown object's path with what it shows.
		/// </summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder("Scene: " + Application.loadedLevelName + "\n");
			foreach (GameObject root in Roots()) Describe(root, root.name, sb);
			return sb.ToString().TrimEnd();
		}

		static void Describe(GameObject go, string path, StringBuilder sb)
		{
			// An inactive or closed object hides its whole subtree, so none of its children are
			// listed.
			if (!go.activeInHierarchy || Closed(go)) return;
			List<string> shown = new List<string>();
			Text text = go.GetComponent<Text>();
			// Line breaks in text are escaped so each object stays on one output line.
			if (text != null && text.enabled && text.text.Length > 0) shown.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
			InputField input = go.GetComponent<InputField>();
			if (input != null) shown.Add("[input \"" + input.text + "\"]");
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null && mesh.text.Length > 0) shown.Add("\"" + mesh.text + "\"");
			Image image = go.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null) shown.Add("<" + image.sprite.name + ">");
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite != null && sprite.enabled && sprite.sprite != null) shown.Add("<" + sprite.sprite.name + ">");
			Animator anim = go.GetComponent<Animator>();
			if (anim != null && anim.state.Length > 0) shown.Add("(" + anim.state + ")");
			UnityEngine.UI.Button button = go.GetComponent<UnityEngine.UI.Button>();
			if (button != null) shown.Add(button.interactable ? "[button]" : "[button, disabled]");
			// An object that shows nothing gets no line, but its children are still visited.
			if (shown.Count > 0) sb.Append(path).Append(' ').Append(string.Join(" ", shown)).Append('\n');
			foreach (Transform child in go.transform) Describe(child.gameObject, path + "/" + child.name, sb);
		}
	}
}

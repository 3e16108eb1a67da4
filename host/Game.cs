/*
 * Runs a scene built by the host and drives it from text commands, one per line. The constructor
 * resets the player and stubs, points persistent data at the given folder, seeds Unity's random
 * generator and loads the first scene, so a given seed and command list replay the same way. Run
 * feeds lines to Execute until input ends or quit is requested. Touch commands become gesture
 * objects sent by message to the scene's Gestures object. The look, inspect and set commands read
 * and write live objects by name, falling back to Build.Prefabs for prefabs outside the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The engine player's part: loads a scene, runs frames and turns typed commands into touches.
	/// </summary>
	public class Game
	{
		public Game(string scene, string dataDir, int seed)
		{
			// Resets come before the data path, seed and scene registration, so a second Game in
			// one process starts from a clean player.
			Player.Reset();
			Stubs.Reset();
			Application.persistentDataPath = Path.GetFullPath(dataDir);
			// Seeded before any scene loads, so every Start that draws random numbers sees the
			// same sequence.
			UnityEngine.Random.InitState(seed);
			Scenes.Register();
			Player.LoadNow(scene);
		}

		public bool Ended { get { return Player.QuitRequested; } }

		public void Run(TextReader input)
		{
			string line;
			// Ended is checked before each read, so lines after a quit command, or after a script
			// that requests quit, are never read.
			while (!Ended && (line = input.ReadLine()) != null) {
				Execute(line);
			}
		}

		public void Wait(float seconds)
		{
			// Seconds are rounded to whole frames; a wait shorter than half a frame runs none.
			int frames = (int)Math.Round(seconds / Player.FrameTime);
			for (int i = 0; i < frames && !Ended; i++) {
				Player.Frame();
			}
		}

		public void Execute(string line)
		{
			// Everything from the first '#' on is a comment, so a line holding only a comment
			// yields no words and returns below.
			int hash = line.IndexOf('#');
			List<string> parts = new List<string>();
			// A name with spaces may stand in double quotes, e.g. inspect "Coffre Petit".
			foreach (Match m in Regex.Matches(hash >= 0 ? line.Substring(0, hash) : line, "\"([^\"]*)\"|(\\S+)")) {
				// Group 1 is the text inside quotes, without them; group 2 is a bare word.
				parts.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
			}
			string[] words = parts.ToArray();
			if (words.Length == 0) {
				return;
			}
			// The words after the command, joined with single spaces, so a quoted name with spaces
			// comes back whole.
			string rest = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : "";
			switch (words[0]) {
				case "wait":
					Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
					break;
				case "tap":
					Touch("OnTap", new TapGesture(), rest);
					break;
				case "longpress":
					// A long press counts as a finger that stays down: the count is raised and a
					// finger-down event is sent before the gesture, and only a later fingerup
					// lowers it.
					Input.touchCount++;
					Touch("OnFingerDown", new FingerDownEvent(), rest);
					Touch("OnLongPress", new LongPressGesture(), rest);
					break;
				case "fingerdown":
					Input.touchCount++;
					Touch("OnFingerDown", new FingerDownEvent(), rest);
					break;
				case "fingerup":
					// The count never goes below zero, even on a fingerup with no finger down.
					Input.touchCount = Math.Max(0, Input.touchCount - 1);
					Touch("OnFingerUp", new FingerUpEvent(), rest);
					break;
				case "hover":
					FingerHoverEvent hover = new FingerHoverEvent();
					// The last word is always read as the phase, so the object's name is every
					// word between the command and it, as in hover Door enter; anything but exit
					// means Enter.
					hover.Phase = words[words.Length - 1] == "exit" ? FingerHoverPhase.Exit : FingerHoverPhase.Enter;
					Touch("OnFingerHover", hover, string.Join(" ", words, 1, words.Length - 2));
					break;
				case "swipe":
					SwipeGesture swipe = new SwipeGesture();
					swipe.Direction = (FingerGestures.SwipeDirection)Enum.Parse(typeof(FingerGestures.SwipeDirection), words[1], true);
					// Swipes carry no selection; the direction is matched without case and the
					// speed defaults to 1000.
					swipe.Velocity = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 1000;
					Send("OnSwipe", swipe);
					break;
				case "key":
					// A key is pressed unless a third word other than down is given.
					Input.Key(words[1], words.Length < 3 || words[2] == "down");
					break;
				case "look":
					Look();
					break;
				case "inspect":
					Inspect(words);
					break;
				case "set":
					Set(words);
					break;
				case "load":
					Player.LoadNow(words[1]);
					break;
				case "quit":
					Player.QuitRequested = true;
					break;
				default:
					Console.WriteLine("host: unknown command " + words[0]);
					break;
			}
		}

		/// <summary>The named object is the selection only if it is active with an enabled collider.</summary>
		void Touch(string message, object gesture, string name)
		{
			GameObject found = GameObject.Find(name);
			Collider collider = found == null ? null : found.GetComponent<Collider>();
			// The object must be found by name and have an enabled collider; otherwise the gesture
			// is still sent, with no selection.
			GameObject selection = collider != null && collider.enabled ? found : null;
			if (selection == null) {
				Console.WriteLine("host: " + name + " selects nothing");
			}
			// The world position, z dropped; zero when the name finds nothing.
			Vector2 position = found == null ? Vector2.zero : (Vector2)found.transform.position;
			// Gesture and FingerEvent have separate Selection and Position members, hence the two
			// casts.
			if (gesture is Gesture) {
				((Gesture)gesture).Selection = selection;
				((Gesture)gesture).Position = position;
			} else {
				((FingerEvent)gesture).Selection = selection;
				((FingerEvent)gesture).Position = position;
			}
			Send(message, gesture);
		}

		static void Send(string message, object gesture)
		{
			GameObject gestures = GameObject.Find("Gestures");
			if (gestures == null) {
				Console.WriteLine("host: no Gestures object");
				return;
			}
			// Every touch goes through the Gestures object that Common.Gestures adds to each
			// scene; the message carries the prepared gesture.
			gestures.SendMessage(message, gesture);
		}

		static void Look()
		{
			Console.WriteLine("look: " + Application.loadedLevelName);
			foreach (GameObject root in Player.Roots) {
				LookAt(root, root.name);
			}
		}

		static void LookAt(GameObject go, string path)
		{
			// An inactive object hides its whole subtree, since its children are not visited.
			if (!go.activeSelf) {
				return;
			}
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			if (mesh != null && !string.IsNullOrEmpty(mesh.text)) {
				// Line breaks in a label become spaces, so each label prints on one line as path:
				// text.
				Console.WriteLine(path + ": " + mesh.text.Replace("\n", " "));
			}
			foreach (Transform child in go.transform) {
				LookAt(child.gameObject, path + "/" + child.name);
			}
		}

		static GameObject Named(string name)
		{
			GameObject found = GameObject.Find(name);
			if (found == null) {
				// Prefabs are not in the scene and GameObject.Find cannot reach them;
				// Build.Prefabs keeps them by name.
				Build.Prefabs.TryGetValue(name, out found);
			}
			if (found == null) {
				Console.WriteLine("host: no object " + name);
			}
			return found;
		}

		static Component ComponentOf(GameObject go, string type)
		{
			foreach (Component c in go.GetComponents<Component>()) {
				// Matched by the short class name, so the first component of that name wins.
				if (c.GetType().Name == type) {
					return c;
				}
			}
			Console.WriteLine("host: " + go.name + " has no " + type);
			return null;
		}

		static void Inspect(string[] words)
		{
			GameObject go = Named(words[1]);
			if (go == null) {
				return;
			}
			// With no component named, prints a summary of the object: state, transform, component
			// types and direct children.
			if (words.Length < 3) {
				List<string> names = new List<string>();
				foreach (Component c in go.GetComponents<Component>()) {
					names.Add(c.GetType().Name);
				}
				Console.WriteLine("active = " + go.activeInHierarchy);
				Console.WriteLine("tag = " + go.tag);
				Console.WriteLine("position = " + go.transform.position);
				Console.WriteLine("scale = " + go.transform.localScale);
				Console.WriteLine("components = " + string.Join(", ", names));
				names.Clear();
				foreach (Transform child in go.transform) {
					names.Add(child.name);
				}
				Console.WriteLine("children = " + string.Join(", ", names));
				return;
			}
			Component component = ComponentOf(go, words[2]);
			if (component == null) {
				return;
			}
			// Walks from the concrete type up to, but not including, Component; DeclaredOnly
			// prints each member once, at the class that declares it.
			for (Type t = component.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					Console.WriteLine(f.Name + " = " + Show(f.GetValue(component)));
				}
				foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
					// Indexers need arguments and are skipped; a getter that throws arrives
					// wrapped in TargetInvocationException, and that property is skipped.
					if (p.CanRead && p.GetIndexParameters().Length == 0) {
						object value;
						try {
							value = p.GetValue(component);
						} catch (TargetInvocationException) {
							continue;
						}
						Console.WriteLine(p.Name + " = " + Show(value));
					}
				}
			}
		}

		static string Show(object value)
		{
			// Unity overloads == for its objects, so a destroyed object prints as null too.
			if (value == null || value is UnityEngine.Object && (UnityEngine.Object)value == null) {
				return "null";
			}
			// Strings are tested before IEnumerable, since a string would otherwise print as a
			// list of characters.
			if (value is string) {
				return (string)value;
			}
			if (value is IEnumerable) {
				List<string> items = new List<string>();
				foreach (object item in (IEnumerable)value) {
					items.Add(Show(item));
				}
				return "[" + string.Join(", ", items) + "]";
			}
			if (value is IFormattable) {
				// Invariant culture keeps numbers such as 2.5 printed with a dot whatever the
				// machine's locale.
				return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			}
			return value.ToString();
		}

		/// <summary>The inspector's part: set NAME COMPONENT FIELD VALUE.</summary>
		static void Set(string[] words)
		{
			if (words.Length < 5) {
				Console.WriteLine("host: set NAME COMPONENT FIELD VALUE");
				return;
			}
			GameObject go = Named(words[1]);
			Component component = go == null ? null : ComponentOf(go, words[2]);
			if (component == null) {
				return;
			}
			// The value is every word from the fifth on, so values with spaces need no quotes.
			string text = string.Join(" ", words, 4, words.Length - 4);
			// Non-public fields can be set too; properties are looked up by the default public
			// search only.
			FieldInfo field = component.GetType().GetField(words[3], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo property = field != null ? null : component.GetType().GetProperty(words[3]);
			Type type = field != null ? field.FieldType : property != null ? property.PropertyType : null;
			if (type == null) {
				Console.WriteLine("host: " + words[2] + " has no field " + words[3]);
				return;
			}
			object value;
			try {
				value = Parse(text, type);
			} catch (Exception e) {
				Console.WriteLine("host: " + text + " is not a " + type.Name + " (" + e.Message + ")");
				return;
			}
			if (field != null) {
				field.SetValue(component, value);
			} else {
				property.SetValue(component, value);
			}
		}

		static object Parse(string text, Type type)
		{
			if (type == typeof(string)) {
				return text;
			}
			if (type.IsEnum) {
				// Enum names are matched without case.
				return Enum.Parse(type, text, true);
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				if (text == "null") {
					return null;
				}
				GameObject go = Named(text);
				if (go == null) {
					throw new ArgumentException("no object " + text);
				}
				// For a component type, the named object's own component of that type is returned,
				// which is null if it has none.
				return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
			}
			// Any other type goes through Convert with invariant culture, so set X EnemyScript
			// life 2.5 parses the dot as a decimal point.
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}

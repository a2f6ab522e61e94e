/*
 * Stand-in for the Unity engine (not the engine): the screen and touch device. Nothing is drawn;
 * a person (or a script) reads the screen and touches it through commands on standard input, one
 * a line. A background thread reads the lines as they come (the frame never waits for them); the
 * engine loop runs the queued commands at the start of each frame, on its own thread, and the
 * answers go to standard output. The reader starts with EngineLoop.Run and stops at the end of
 * input. Commands:
 *
 *   dump         prints the UI tree: each active root object and, below it, its active children,
 *                one a line, as a path of names (Root/Child/Grandchild) followed by the type names
 *                of its components in brackets (Transform and RectTransform left out; a disabled
 *                component marked "(disabled)") and then its state: the text of a Text, TMP_Text
 *                or InputField in quotes, "isOn=..." of a Toggle, "value=..." of a Slider, and
 *                "not interactable" for a control that cannot be used. Among active siblings of
 *                the same name the second is written Name#2, the third Name#3, and so on.
 *   click PATH   touches the active object at PATH (a path as dump writes it): the pointer down,
 *                up and click events go, as Unity's event system sends them, to the nearest
 *                object at or above it with a handler of each; a Button then invokes its onClick
 *                (when active and interactable), a Toggle flips isOn. Says what it reached.
 *   type PATH TEXT   sets the text of the InputField at PATH, as typing it would (onValueChanged);
 *                PATH has no spaces here: the text starts after the first space.
 *   drag PATH DX DY  touches the object at PATH (pointer down) and moves the finger DX, DY
 *                pixels away (drag), holding it there; release PATH lifts it (pointer up).
 *   back         presses the back button (KeyCode.Escape is down during the frame).
 *   help         lists the commands.
 *
 * Execute(line) runs one command at once and returns its answer (for tests and tools).
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
	public static partial class ScreenDevice
	{
		private const string Help =
			"commands:\n" +
			"  dump              print the active UI tree (paths, component types, texts)\n" +
			"  click PATH        touch the object at PATH (invokes a Button's onClick, flips a Toggle)\n" +
			"  type PATH TEXT    set the text of the InputField at PATH\n" +
			"  drag PATH DX DY   touch the object at PATH and hold the finger DX, DY pixels away\n" +
			"  release PATH      lift the finger held on the object at PATH\n" +
			"  back              press the back button (Escape)\n" +
			"  help              this list\n";

		private static readonly ConcurrentQueue<string> sLines = new ConcurrentQueue<string>();
		private static int sReaderStarted;

		/// <summary>Starts the thread that reads standard input (once per process).</summary>
		internal static void StartReading()
		{
			if (Interlocked.Exchange(ref sReaderStarted, 1) != 0)
				return;
			var reader = new Thread(ReadInput) { IsBackground = true, Name = "ScreenDevice input" };
			reader.Start();
		}

		private static void ReadInput()
		{
			try
			{
				using (var input = new StreamReader(Console.OpenStandardInput(), new UTF8Encoding(false)))
				{
					string line;
					while ((line = input.ReadLine()) != null)
						sLines.Enqueue(line);
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("ScreenDevice: standard input: " + e.Message);
			}
		}

		/// <summary>Runs the commands read since the last frame (the engine loop calls it).</summary>
		internal static void ProcessInput()
		{
			string line;
			while (sLines.TryDequeue(out line))
			{
				string answer = Execute(line);
				if (answer.Length > 0)
					Console.Out.Write(answer);
				Console.Out.Flush();
			}
		}

		/// <summary>Runs one command line and returns the answer (lines ending in '\n').</summary>
		public static string Execute(string line)
		{
			string command = (line ?? string.Empty).Trim();
			if (command.Length == 0)
				return string.Empty;
			string verb = command;
			string rest = string.Empty;
			int space = command.IndexOf(' ');
			if (space > 0)
			{
				verb = command.Substring(0, space);
				rest = command.Substring(space + 1).Trim();
			}
			try
			{
				switch (verb)
				{
					case "dump":
						return Dump();
					case "click":
						return Click(rest);
					case "type":
						return Type(rest);
					case "drag":
						return Drag(rest);
					case "release":
						return Release(rest);
					case "back":
						Input.Press(KeyCode.Escape);
						return "back: pressed\n";
					case "help":
						return Help;
					default:
						return "unknown command: " + verb + " (help lists the commands)\n";
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return verb + ": failed: " + e.Message + "\n";
			}
		}

		/// <summary>The active UI tree (see the file header).</summary>
		public static string Dump()
		{
			var text = new StringBuilder();
			foreach (KeyValuePair<string, GameObject> root in Named(Roots()))
				Write(text, root.Key, root.Value);
			return text.ToString();
		}

		private static void Write(StringBuilder text, string path, GameObject go)
		{
			text.Append(path).Append(" [");
			bool first = true;
			var state = new List<string>();
			foreach (Component component in go.GetComponents<Component>())
			{
				if (component is Transform)
					continue;
				if (!first)
					text.Append(", ");
				first = false;
				text.Append(component.GetType().Name);
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null && !behaviour.enabled)
					text.Append("(disabled)");
				State(component, state);
			}
			text.Append(']');
			foreach (string item in state)
				text.Append(' ').Append(item);
			text.Append('\n');
			foreach (KeyValuePair<string, GameObject> child in Named(Children(go)))
				Write(text, path + "/" + child.Key, child.Value);
		}

		private static void State(Component component, List<string> state)
		{
			Text label = component as Text;
			if (label != null)
				state.Add(Quote(label.text));
			TMP_Text tmp = component as TMP_Text;
			if (tmp != null)
				state.Add(Quote(tmp.text));
			InputField input = component as InputField;
			if (input != null)
				state.Add(Quote(input.text));
			Toggle toggle = component as Toggle;
			if (toggle != null)
				state.Add("isOn=" + (toggle.isOn ? "true" : "false"));
			Slider slider = component as Slider;
			if (slider != null)
				state.Add("value=" + slider.value.ToString(CultureInfo.InvariantCulture));
			Selectable selectable = component as Selectable;
			if (selectable != null && !selectable.IsInteractable())
				state.Add("not interactable");
		}

		private static string Quote(string s)
		{
			return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r") + "\"";
		}

		/// <summary>Touches the object at the path: pointer down, up and click (see the file header).</summary>
		public static string Click(string path)
		{
			GameObject target = Find(path);
			if (target == null)
				return "click: no active object at " + path + "\n";
			var data = new PointerEventData();
			GameObject down = ExecuteEvents.GetEventHandler<IPointerDownHandler>(target);
			GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
			if (down == null && click == null)
				return "click: nothing at " + path + " or above it takes a touch\n";
			if (down != null)
				ExecuteEvents.Execute(down, data, ExecuteEvents.pointerDownHandler);
			GameObject up = ExecuteEvents.GetEventHandler<IPointerUpHandler>(target);
			if (up != null)
				ExecuteEvents.Execute(up, data, ExecuteEvents.pointerUpHandler);
			if (click == null)
				return "click: " + path + ": pressed and released (no click handler)\n";
			// Whether it could be used is told as it was when touched: the click may change it.
			Selectable control = click.GetComponent<Selectable>();
			bool usable = control == null || control.IsInteractable();
			ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
			var answer = new StringBuilder("click: " + PathOf(click));
			if (!usable)
				answer.Append(": not interactable, nothing happened");
			else
			{
				Toggle toggle = click.GetComponent<Toggle>();
				if (toggle != null)
					answer.Append(": isOn=").Append(toggle.isOn ? "true" : "false");
				else if (click.GetComponent<Button>() != null)
					answer.Append(": onClick");
			}
			return answer.Append('\n').ToString();
		}

		/// <summary>Sets the text of the InputField at the path (as typing it would).</summary>
		public static string Type(string arguments)
		{
			int space = arguments.IndexOf(' ');
			string path = space > 0 ? arguments.Substring(0, space) : arguments;
			string value = space > 0 ? arguments.Substring(space + 1) : string.Empty;
			GameObject target = Find(path);
			if (target == null)
				return "type: no active object at " + path + "\n";
			InputField input = target.GetComponent<InputField>();
			if (input == null || !input.IsActive())
				return "type: no active InputField at " + path + "\n";
			if (!input.IsInteractable())
				return "type: " + path + ": not interactable\n";
			input.text = value;
			return "type: " + path + " " + Quote(input.text) + "\n";
		}

		/// <summary>The active object at a path as Dump writes it, or null.</summary>
		public static GameObject Find(string path)
		{
			if (string.IsNullOrEmpty(path))
				return null;
			string[] parts = path.Trim('/').Split('/');
			GameObject current = null;
			foreach (string part in parts)
			{
				IEnumerable<GameObject> candidates = current == null ? Roots() : Children(current);
				GameObject next = null;
				foreach (KeyValuePair<string, GameObject> named in Named(candidates))
				{
					if (named.Key == part)
					{
						next = named.Value;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		/// <summary>The path Dump writes for an active object.</summary>
		public static string PathOf(GameObject go)
		{
			Transform parent = go.transform.parent;
			IEnumerable<GameObject> siblings = parent == null ? Roots() : Children(parent.gameObject);
			string name = go.name;
			foreach (KeyValuePair<string, GameObject> named in Named(siblings))
			{
				if (named.Value == go)
				{
					name = named.Key;
					break;
				}
			}
			return parent == null ? name : PathOf(parent.gameObject) + "/" + name;
		}

		/// <summary>The active root objects in the order they were made.</summary>
		private static List<GameObject> Roots()
		{
			Object[] all;
			lock (Object.All)
				all = Object.All.ToArray();
			var roots = new List<GameObject>();
			foreach (Object obj in all)
			{
				GameObject go = obj as GameObject;
				if (go != null && !go.destroyed && go.transform.parent == null && go.activeInHierarchy)
					roots.Add(go);
			}
			return roots;
		}

		private static List<GameObject> Children(GameObject go)
		{
			var children = new List<GameObject>();
			foreach (Transform child in go.transform)
			{
				if (child.gameObject.activeInHierarchy)
					children.Add(child.gameObject);
			}
			return children;
		}

		/// <summary>The objects with their path names: Name, then Name#2, Name#3 for repeated names.</summary>
		private static IEnumerable<KeyValuePair<string, GameObject>> Named(IEnumerable<GameObject> objects)
		{
			var seen = new Dictionary<string, int>(StringComparer.Ordinal);
			foreach (GameObject go in objects)
			{
				string name = go.name ?? string.Empty;
				int count;
				seen.TryGetValue(name, out count);
				seen[name] = ++count;
				yield return new KeyValuePair<string, GameObject>(count == 1 ? name : name + "#" + count, go);
			}
		}
	}
}

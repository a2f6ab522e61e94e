/*
 * Stand-in for the Unity engine (not the engine): prefab placeholders. A prefab file of the
 * repository (Assets/.../X.prefab) is not Unity's serialized scene data but its plainest form, a
 * text file naming the components of the prefab's root object:
 *
 *     # the spinner window
 *     component: GUIWaitIndicatorView
 *     component: UnityEngine.Canvas
 *
 * One "component: TYPE" a line, added to the root in that order (TYPE is a Component class by its
 * full name, or by its short name when that is unique among the loaded assemblies); empty lines
 * and lines starting with '#' are skipped. A line
 *
 *     child: PATH TYPE [FIELD=VALUE ...]
 *
 * makes the child object at PATH (names joined by '/', below the root; missing ones on the way
 * are made blank), adds the component TYPE to it and sets its serialized fields named (an enum
 * value by name, a string, number or bool; enabled=false a behaviour left disabled), as the editor
 * would have set them. A line
 * "array: FIELD.FIELD... COUNT" gives an array (or List) field of engine objects COUNT elements,
 * each a blank child named as the field with its index (_buttons0, _buttons1...) filled as below:
 * the first FIELD is a serialized field of a root component (or, written PATH/FIELD, of a component
 * of the child at PATH), each next one a field of the object the previous one holds. Anything else is an error, and so is an unknown or abstract type: the
 * load then gives null.
 *
 * Prefabs.Load(file) makes the prefab asset: a GameObject named as the file (without extension),
 * outside every scene (never active in the hierarchy, so its behaviours get no messages; see
 * GameObject.cs), with the components added (and those their [RequireComponent] names). Then,
 * as Unity's serializer leaves no serialized field null, each null serialized field (public, or
 * [SerializeField]; see Serialization.cs) of each component so made (the children's too) is
 * filled: with the child named as the field (the first such below, at any depth) when a child: line
 * made one with such a component, or
 *   - GameObject: a blank child object named as the field;
 *   - Transform / RectTransform: the transform of such a child (a RectTransform for the latter);
 *   - any other non-abstract Component type: such a child with that component added, whose own
 *     components' fields are filled the same way (not for a type already being filled higher up
 *     the chain, and no deeper than 8 levels);
 *   - a ScriptableObject type (a settings asset): a new one, with its fields' defaults;
 *   - string: ""; array or List<T>: empty; a [Serializable] class of the program: a new one.
 * Other engine object fields (Sprite, Material, abstract component types such as Graphic) stay
 * null. The asset is loaded once per file (later loads give the same object until it is
 * destroyed); Object.Instantiate copies it into the scene. A missing file loads as null.
 *
 * The game reaches them as Unity's AssetBundle: a bundle is a folder right under Assets
 * (AssetBundle.LoadFromFile of the folder), its assets the files below it by their "Assets/..."
 * path; LoadAsset gives a prefab of the bundle as above, any other file as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Prefabs
	{
		public const string Extension = ".prefab";

		private const string ComponentKey = "component:";
		private const string ChildKey = "child:";
		private const string ArrayKey = "array:";
		private const int MaxDepth = 8;

		private static readonly Dictionary<string, GameObject> sLoaded = new Dictionary<string, GameObject>(StringComparer.Ordinal);
		private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>(StringComparer.Ordinal);

		/// <summary>The prefab asset of the placeholder file at that path, or null.</summary>
		public static GameObject Load(string file)
		{
			if (string.IsNullOrEmpty(file))
				return null;
			string full = Path.GetFullPath(file);
			GameObject asset;
			if (sLoaded.TryGetValue(full, out asset) && asset != null)
				return asset;
			if (!File.Exists(full))
				return null;
			asset = Make(full);
			if (asset != null)
				sLoaded[full] = asset;
			return asset;
		}

		private static GameObject Make(string file)
		{
			var types = new List<Type>();
			var children = new List<string[]>();
			var arrays = new List<string>();
			string[] lines = File.ReadAllLines(file);
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Trim();
				if (line.Length == 0 || line[0] == '#')
					continue;
				if (line.StartsWith(ArrayKey, StringComparison.Ordinal))
				{
					arrays.Add(line.Substring(ArrayKey.Length).Trim());
					continue;
				}
				bool isChild = line.StartsWith(ChildKey, StringComparison.Ordinal);
				if (!isChild && !line.StartsWith(ComponentKey, StringComparison.Ordinal))
				{
					Debug.LogErrorFormat("Prefab {0}({1}): expected \"component: TYPE\" or \"child: PATH TYPE\", got \"{2}\".", file, i + 1, line);
					return null;
				}
				string[] words = line.Substring(isChild ? ChildKey.Length : ComponentKey.Length).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				string name = words.Length > (isChild ? 1 : 0) ? words[isChild ? 1 : 0] : string.Empty;
				Type type = FindType(name);
				if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
				{
					Debug.LogErrorFormat("Prefab {0}({1}): \"{2}\" is no component type that can be added.", file, i + 1, name);
					return null;
				}
				if (isChild)
					children.Add(words);
				else
					types.Add(type);
			}

			var root = new GameObject(Path.GetFileNameWithoutExtension(file));
			root.mIsAsset = true;
			foreach (Type type in types)
				root.AddComponent(type);
			var made = new List<Component>(root.GetComponents<Component>());
			foreach (string[] words in children)
			{
				Component component = MakeChildAt(root.transform, words[0]).gameObject.AddComponent(FindType(words[1]));
				for (int w = 2; w < words.Length; w++)
					SetField(component, words[w], file);
				made.AddRange(component.GetComponents<Component>());
			}
			foreach (Component component in made)
			{
				if (!(component is Transform))
					Fill(component, 1, new HashSet<Type>(types) { component.GetType() });
			}
			foreach (string array in arrays)
			{
				if (!FillArray(root, array))
				{
					Debug.LogErrorFormat("Prefab {0}: \"array: {1}\" names no array field of engine objects.", file, array);
					return null;
				}
			}
			return root;
		}

		/// <summary>The child at the path below the root, made (blank) where missing.</summary>
		private static Transform MakeChildAt(Transform root, string path)
		{
			Transform at = root;
			foreach (string name in path.Split('/'))
			{
				Transform next = at.Find(name);
				if (next == null)
				{
					var go = new GameObject(name);
					go.transform.SetParent(at, false);
					next = go.transform;
				}
				at = next;
			}
			return at;
		}

		/// <summary>Sets a serialized field from a FIELD=VALUE word of a child: line.</summary>
		private static void SetField(Component component, string word, string file)
		{
			int eq = word.IndexOf('=');
			if (eq > 0 && word.Substring(0, eq) == "enabled" && component is Behaviour)
			{
				((Behaviour)component).mEnabled = bool.Parse(word.Substring(eq + 1));
				return;
			}
			FieldInfo field = eq > 0 ? Array.Find(SerializedFields.Of(component.GetType()), f => f.Name == word.Substring(0, eq)) : null;
			if (field == null)
			{
				Debug.LogErrorFormat("Prefab {0}: {1} has no serialized field for \"{2}\".", file, component.GetType().Name, word);
				return;
			}
			string text = word.Substring(eq + 1);
			Type type = field.FieldType;
			field.SetValue(component, type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>Gives the array field at the path its count of blank elements (see the file header).</summary>
		private static bool FillArray(GameObject root, string line)
		{
			string[] parts = line.Split(' ');
			int count;
			if (parts.Length != 2 || !int.TryParse(parts[1], out count) || count < 0)
				return false;
			GameObject start = root;
			int slash = parts[0].LastIndexOf('/');
			if (slash >= 0)
			{
				Transform at = root.transform.Find(parts[0].Substring(0, slash));
				if (at == null)
					return false;
				start = at.gameObject;
			}
			string[] names = parts[0].Substring(slash + 1).Split('.');
			object owner = null;
			FieldInfo field = null;
			foreach (Component component in start.GetComponents<Component>())
			{
				field = Array.Find(SerializedFields.Of(component.GetType()), f => f.Name == names[0]);
				if (field != null)
				{
					owner = component;
					break;
				}
			}
			for (int i = 1; i < names.Length && field != null; i++)
			{
				owner = field.GetValue(owner);
				field = owner == null ? null : Array.Find(SerializedFields.Of(owner.GetType()), f => f.Name == names[i]);
			}
			Type element = field == null ? null : SerializedFields.ElementType(field.FieldType);
			if (element == null || !typeof(Object).IsAssignableFrom(element) || !(owner is Component))
				return false;
			var items = new List<object>();
			for (int i = 0; i < count; i++)
				items.Add(MakeChild(((Component)owner).transform, names[names.Length - 1] + i, element, 2, new HashSet<Type>()));
			field.SetValue(owner, SerializedFields.MakeCollection(field.FieldType, element, items));
			return true;
		}

		/// <summary>The child of the name, else the first one of that name deeper down (a field's object placed in a frame of its own).</summary>
		private static Transform FindBelow(Transform parent, string name)
		{
			Transform found = parent.Find(name);
			for (int i = 0; found == null && i < parent.childCount; i++)
				found = FindBelow(parent.GetChild(i), name);
			return found;
		}

		/// <summary>Fills the null serialized fields of the component (see the file header).</summary>
		private static void Fill(Component component, int depth, HashSet<Type> chain)
		{
			foreach (FieldInfo field in SerializedFields.Of(component.GetType()))
			{
				object value = field.GetValue(component);
				Type type = field.FieldType;
				if (typeof(Object).IsAssignableFrom(type))
				{
					if (!ReferenceEquals(value, null))
						continue;
					Transform given = typeof(Component).IsAssignableFrom(type) ? FindBelow(component.transform, field.Name) : null;
					Object child = given != null && given.GetComponent(type) != null ? given.GetComponent(type) : MakeChild(component.transform, field.Name, type, depth, chain);
					if (!ReferenceEquals(child, null))
						field.SetValue(component, child);
				}
				else if (value == null)
				{
					field.SetValue(component, Blank(type));
				}
			}
		}

		/// <summary>A child object holding what a field of the type refers to, or null when none is made.</summary>
		private static Object MakeChild(Transform parent, string name, Type type, int depth, HashSet<Type> chain)
		{
			if (depth > MaxDepth)
				return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
				return (Object)Activator.CreateInstance(type);
			bool isComponent = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters;
			if (type != typeof(GameObject) && !isComponent)
				return null;
			if (isComponent && type != typeof(Transform) && type != typeof(RectTransform) && chain.Contains(type))
				return null;

			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			if (type == typeof(GameObject))
				return go;
			if (type == typeof(Transform))
				return go.transform;
			if (type == typeof(RectTransform))
				return go.UseRectTransform();

			Component component = go.AddComponent(type);
			if (component == null)
			{
				Object.DestroyImmediate(go);
				return null;
			}
			var inner = new HashSet<Type>(chain);
			inner.Add(type);
			foreach (Component made in go.GetComponents<Component>())
			{
				if (!(made is Transform))
					Fill(made, depth + 1, inner);
			}
			return component;
		}

		/// <summary>The value Unity's serializer gives a missing field that is no engine object.</summary>
		private static object Blank(Type type)
		{
			if (type == typeof(string))
				return string.Empty;
			Type element = SerializedFields.ElementType(type);
			if (element != null)
				return SerializedFields.MakeCollection(type, element, new List<object>());
			if (!type.IsValueType && !type.IsAbstract)
				return SerializedFields.New(type);
			return null;
		}

		/// <summary>A type by full name, else by short name when only one loaded type has it.</summary>
		private static Type FindType(string name)
		{
			Type found;
			if (sTypes.TryGetValue(name, out found))
				return found;
			var byShortName = new List<Type>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type type in types)
				{
					if (!typeof(Component).IsAssignableFrom(type))
						continue;
					if (type.FullName == name)
					{
						found = type;
						break;
					}
					if (type.Name == name)
						byShortName.Add(type);
				}
				if (found != null)
					break;
			}
			if (found == null && byShortName.Count == 1)
				found = byShortName[0];
			else if (found == null && byShortName.Count > 1)
				Debug.LogErrorFormat("Prefab: the type name \"{0}\" is ambiguous ({1}); give its full name.", name, string.Join(", ", byShortName.ConvertAll(t => t.FullName)));
			if (found != null)
				sTypes[name] = found;
			return found;
		}
	}
}

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private readonly string mFolder;

		private AssetBundle(string folder)
		{
			mFolder = folder;
			name = Path.GetFileName(folder);
		}

		/// <summary>The bundle of the folder at that path, or null when there is no such folder.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			string full = Path.GetFullPath(path);
			return Directory.Exists(full) ? new AssetBundle(full) : null;
		}

		/// <summary>The prefab of this bundle at its "Assets/..." path, or null.</summary>
		public T LoadAsset<T>(string name) where T : Object
		{
			string file = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Application.dataPath), name));
			if (!file.StartsWith(mFolder + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !file.EndsWith(StandIn.Prefabs.Extension, StringComparison.Ordinal))
				return null;
			return StandIn.Prefabs.Load(file) as T;
		}
	}
}

/*
 * Stand-in for the Unity engine (not the engine): the base of engine objects (Object) and
 * ScriptableObject. Objects are plain .NET objects kept in one registry in creation order.
 * Destroy takes effect at the end of the current frame of the engine loop (at once when no loop
 * runs); a destroyed object then compares equal to null, as in Unity. Instantiate copies a
 * GameObject hierarchy the way Unity copies serialized fields: public or [SerializeField] fields
 * are copied, references into the copied hierarchy point at the copies, other fields keep the
 * values the new object's constructor gives them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Object
	{
		internal static readonly List<Object> All = new List<Object>();
		internal bool destroyed;
		private string mName;

		public Object()
		{
			Register(this);
		}

		internal static void Register(Object obj)
		{
			lock (All)
				All.Add(obj);
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return mName;
		}

		internal virtual void SetName(string value)
		{
			mName = value;
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			if (EngineLoop.IsRunning)
				EngineLoop.QueueDestroy(obj);
			else
				obj.DestroyNow();
		}

		public static void DestroyImmediate(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed)
				return;
			obj.DestroyNow();
		}

		/// <summary>Marks the root GameObject of the target to survive scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (go == null)
				return;
			go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		/// <summary>The first live object of the type; components count only on active GameObjects.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all;
			lock (All)
				all = All.ToArray();
			foreach (Object obj in all)
			{
				if (obj.destroyed || !type.IsInstanceOfType(obj))
					continue;
				Component component = obj as Component;
				if (component != null && (component.gameObject == null || !component.gameObject.activeInHierarchy))
					continue;
				GameObject go = obj as GameObject;
				if (go != null && !go.activeInHierarchy)
					continue;
				return obj;
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		/// <summary>
		/// Instantiate under parent; with worldPositionStays the copy keeps the original's world
		/// position, rotation and scale instead of its local ones.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			Object copy = Instantiate(original, parent);
			if (!worldPositionStays || parent == null)
				return copy;
			Transform source = original is GameObject ? ((GameObject)original).transform : original is Component ? ((Component)original).transform : null;
			Transform made = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (source != null && made != null)
			{
				made.position = source.position;
				made.rotation = source.rotation;
				Vector3 world = source.lossyScale, scale = parent.lossyScale;
				made.localScale = new Vector3(scale.x == 0f ? 0f : world.x / scale.x, scale.y == 0f ? 0f : world.y / scale.y, scale.z == 0f ? 0f : world.z / scale.z);
			}
			return copy;
		}

		/// <summary>
		/// Copies the object; a GameObject or a component copies its whole GameObject hierarchy
		/// (under parent, keeping local position) and returns the matching copy. The copies get Awake
		/// and OnEnable when they are active.
		/// </summary>
		public static Object Instantiate(Object original, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				Register(copy);
				copy.mName = original.mName + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = source.CloneTree(parent, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					SerializedFields.CopyInto(pair.Key, pair.Value, map);
			}
			Lifecycle.Refresh(root);
			Object result;
			return map.TryGetValue(original, out result) ? result : root;
		}

		/// <summary>Destroys at once; the overrides call the engine messages first.</summary>
		internal virtual void DestroyNow()
		{
			destroyed = true;
			lock (All)
				All.Remove(this);
		}

		public override string ToString()
		{
			return (GetName() ?? string.Empty) + " (" + GetType().FullName + ")";
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}
	}

	/// <summary>A data object that is not attached to a GameObject.</summary>
	public class ScriptableObject : Object
	{
	}
}

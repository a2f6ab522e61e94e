/*
 * Stand-in for the Unity engine (not the engine): GameObject, Component, Behaviour and Transform.
 * A GameObject is a plain list of components whose first is its Transform; Transforms form the
 * parent/child tree. Positions, rotations and scales are plain stored values (local ones, with the
 * world ones composed from the parents); nothing is drawn or simulated. Activation, enabling and
 * AddComponent call the MonoBehaviour messages the way Unity does (see MonoBehaviour.cs).
 * As in Unity: adding a RectTransform replaces the object's Transform (keeping its place in the
 * tree); AddComponent first adds the components a [RequireComponent] of the type names; a change
 * of parent sends OnTransformParentChanged to the active behaviours of the moved hierarchy.
 * A prefab asset (see Prefabs.cs) is a GameObject tree outside every scene: it is never active in
 * the hierarchy (no messages, not found by Find or FindObjectOfType) and scene loads keep it.
 * scene is the scene that was active when the root object was made ("DontDestroyOnLoad" once
 * DontDestroyOnLoad marked it; an invalid scene for a prefab asset).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		/// <summary>The GameObject a component being constructed belongs to.</summary>
		[ThreadStatic] internal static GameObject sConstructingOwner;

		internal readonly List<Component> mComponents = new List<Component>();
		internal bool dontDestroyOnLoad;
		internal bool mDestroying;
		/// <summary>Set on the root of a prefab asset: the tree is outside every scene.</summary>
		internal bool mIsAsset;
		private bool mActiveSelf = true;
		private Transform mTransform;
		private readonly SceneManagement.Scene mScene = SceneManagement.SceneManager.GetActiveScene();

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			mTransform = (Transform)CreateComponent(typeof(Transform));
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return mTransform; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!mActiveSelf)
					return false;
				Transform parent = mTransform.parent;
				return parent == null ? !mIsAsset : parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>True for the objects of a prefab asset's tree.</summary>
		internal bool isAsset
		{
			get { return mTransform.root.gameObject.mIsAsset; }
		}

		/// <summary>The scene of the root object (see the file header).</summary>
		public SceneManagement.Scene scene
		{
			get
			{
				GameObject root = mTransform.root.gameObject;
				if (root.mIsAsset)
					return new SceneManagement.Scene();
				if (root.dontDestroyOnLoad)
					return SceneManagement.SceneManager.DontDestroyOnLoadScene;
				return root.mScene;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value)
				return;
			mActiveSelf = value;
			Lifecycle.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component; a MonoBehaviour gets Awake and OnEnable at once when the object is active.</summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added.");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				Debug.LogError("AddComponent: a GameObject has one Transform already.");
				return null;
			}
			if (componentType == typeof(RectTransform))
				return UseRectTransform();
			AddRequiredComponents(componentType);
			Component component = CreateComponent(componentType);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
				Lifecycle.RefreshOne(behaviour);
			return component;
		}

		/// <summary>The components the [RequireComponent] attributes of the type name, when missing.</summary>
		private void AddRequiredComponents(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && required != componentType && GetComponent(required) == null)
						AddComponent(required);
				}
			}
		}

		/// <summary>
		/// Replaces the Transform by a RectTransform with the same place in the tree and the same
		/// local values; a RectTransform already there is kept.
		/// </summary>
		internal RectTransform UseRectTransform()
		{
			RectTransform existing = mTransform as RectTransform;
			if (existing != null)
				return existing;
			Transform old = mTransform;
			GameObject previous = sConstructingOwner;
			sConstructingOwner = this;
			RectTransform rect;
			try
			{
				rect = new RectTransform();
			}
			finally
			{
				sConstructingOwner = previous;
			}
			rect.mGameObject = this;
			rect.TakePlaceOf(old);
			mComponents[mComponents.IndexOf(old)] = rect;
			mTransform = rect;
			old.mGameObject = null;
			old.DestroyNow();
			return rect;
		}

		/// <summary>Makes a component without calling any message; registers MonoBehaviours with the loop.</summary>
		internal Component CreateComponent(Type componentType)
		{
			GameObject previous = sConstructingOwner;
			sConstructingOwner = this;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(componentType, true);
			}
			catch (System.Reflection.TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			finally
			{
				sConstructingOwner = previous;
			}
			component.mGameObject = this;
			mComponents.Add(component);
			if (component is MonoBehaviour)
				EngineLoop.Register((MonoBehaviour)component);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in mComponents)
			{
				if (type.IsInstanceOfType(component))
					return component;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			Collect(this, typeof(T), result, false, false);
			return result.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			var result = new List<Component>();
			Collect(this, type, result, false, false);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		/// <summary>Depth first over this object and its children; inactive objects only when asked.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (includeInactive || activeInHierarchy)
			{
				Component found = GetComponent(type);
				if (found != null)
					return found;
			}
			foreach (Transform child in mTransform.mChildren)
			{
				Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (found != null)
					return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			Collect(this, typeof(T), result, true, includeInactive);
			return result.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var result = new List<Component>();
			Collect(this, type, result, true, includeInactive);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		/// <summary>This object, then its parents; only active objects.</summary>
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = mTransform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				Component found = t.gameObject.GetComponent(type);
				if (found != null)
					return found;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			for (Transform t = mTransform; t != null; t = t.parent)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
					Collect(t.gameObject, typeof(T), result, false, true);
			}
			return result.ToArray();
		}

		private static void Collect<T>(GameObject go, Type type, List<T> result, bool children, bool includeInactive)
		{
			if (!children || includeInactive || go.activeInHierarchy)
			{
				foreach (Component component in go.mComponents)
				{
					if (type.IsInstanceOfType(component))
						result.Add((T)(object)component);
				}
			}
			if (!children)
				return;
			foreach (Transform child in go.mTransform.mChildren)
				Collect(child.gameObject, type, result, true, includeInactive);
		}

		/// <summary>
		/// An active GameObject by name, or by path ("a/b/c"; a leading '/' means a root object).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			Object[] all;
			lock (All)
				all = All.ToArray();
			bool isPath = name.IndexOf('/') >= 0;
			string path = name.TrimStart('/');
			string first = isPath ? path.Split('/')[0] : name;
			string rest = isPath && path.Length > first.Length ? path.Substring(first.Length + 1) : null;
			foreach (Object obj in all)
			{
				GameObject go = obj as GameObject;
				if (go == null || go.destroyed || go.name != first || go.isAsset)
					continue;
				if (isPath && go.transform.parent != null)
					continue;
				GameObject found = go;
				if (!string.IsNullOrEmpty(rest))
				{
					Transform t = go.transform.Find(rest);
					found = t != null ? t.gameObject : null;
				}
				if (found != null && found.activeInHierarchy)
					return found;
			}
			return null;
		}

		/// <summary>Copies this hierarchy without calling messages; fills map with original → copy.</summary>
		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(name);
			copy.mActiveSelf = mActiveSelf;
			RectTransform rect = mTransform as RectTransform;
			if (rect != null)
				copy.UseRectTransform().CopyRectFrom(rect);
			map[this] = copy;
			map[mTransform] = copy.mTransform;
			copy.mTransform.SetParent(parent, false);
			copy.mTransform.localPosition = mTransform.localPosition;
			copy.mTransform.localRotation = mTransform.localRotation;
			copy.mTransform.localScale = mTransform.localScale;
			foreach (Component component in mComponents)
			{
				if (component is Transform)
					continue;
				Component made = copy.CreateComponent(component.GetType());
				if (made == null)
					continue;
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null)
					((Behaviour)made).mEnabled = behaviour.mEnabled;
				map[component] = made;
			}
			foreach (Transform child in mTransform.mChildren.ToArray())
				child.gameObject.CloneTree(copy.mTransform, map);
			return copy;
		}

		/// <summary>OnDisable on the whole hierarchy first, then OnDestroy and removal, children first.</summary>
		internal override void DestroyNow()
		{
			if (destroyed || mDestroying)
				return;
			Lifecycle.DisableHierarchy(this);
			DestroyTree();
			Transform parent = mTransform.parent;
			if (parent != null)
				parent.mChildren.Remove(mTransform);
		}

		private void DestroyTree()
		{
			mDestroying = true;
			foreach (Transform child in mTransform.mChildren.ToArray())
				child.gameObject.DestroyTree();
			foreach (Component component in mComponents.ToArray())
				component.DestroyNow();
			base.DestroyNow();
		}
	}

	public partial class Component : Object
	{
		internal GameObject mGameObject;

		public Component()
		{
			mGameObject = GameObject.sConstructingOwner;
		}

		public GameObject gameObject { get { return mGameObject; } }

		public Transform transform { get { return mGameObject != null ? mGameObject.transform : null; } }

		internal override string GetName()
		{
			return mGameObject != null ? mGameObject.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if (mGameObject != null)
				mGameObject.name = value;
			else
				base.SetName(value);
		}

		public T GetComponent<T>()
		{
			return mGameObject != null ? mGameObject.GetComponent<T>() : default(T);
		}

		public Component GetComponent(Type type)
		{
			return mGameObject != null ? mGameObject.GetComponent(type) : null;
		}

		public T[] GetComponents<T>()
		{
			return mGameObject != null ? mGameObject.GetComponents<T>() : new T[0];
		}

		public Component[] GetComponents(Type type)
		{
			return mGameObject != null ? mGameObject.GetComponents(type) : new Component[0];
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return mGameObject != null ? mGameObject.GetComponentInChildren<T>(includeInactive) : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			return mGameObject != null ? mGameObject.GetComponentInChildren(type) : null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return mGameObject != null ? mGameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];
		}

		public T GetComponentInParent<T>()
		{
			return mGameObject != null ? mGameObject.GetComponentInParent<T>() : default(T);
		}

		public Component GetComponentInParent(Type type)
		{
			return mGameObject != null ? mGameObject.GetComponentInParent(type) : null;
		}

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			return mGameObject != null ? mGameObject.GetComponentsInParent<T>(includeInactive) : new T[0];
		}

		/// <summary>GetComponentsInParent into a list the caller gives (the list is cleared first).</summary>
		public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInParent<T>(includeInactive));
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (this is Transform && mGameObject != null && !mGameObject.mDestroying)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (mGameObject != null)
				mGameObject.mComponents.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		/// <summary>Enabled and on an object active in the hierarchy.</summary>
		public bool isActiveAndEnabled
		{
			get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		/// <summary>Turning it on or off calls OnEnable or OnDisable on an active MonoBehaviour.</summary>
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				MonoBehaviour behaviour = this as MonoBehaviour;
				if (behaviour != null)
					Lifecycle.RefreshOne(behaviour);
			}
		}
	}

	public partial class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> mChildren = new List<Transform>();
		internal Transform mParent;
		private Vector3 mLocalPosition;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		/// <summary>Setting it keeps the world position, as SetParent(value, true).</summary>
		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.mParent != null)
					t = t.mParent;
				return t;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, mParent))
				return;
			for (Transform t = parent; t != null; t = t.mParent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: a transform cannot be a child of itself or of its children.");
					return;
				}
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (mParent != null)
				mParent.mChildren.Remove(this);
			mParent = parent;
			if (parent != null)
				parent.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				mLocalScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			if (wasActive != gameObject.activeInHierarchy)
				Lifecycle.Refresh(gameObject);
			Lifecycle.ParentChanged(gameObject);
		}

		/// <summary>Takes the old transform's parent, children and local values (RectTransform).</summary>
		internal void TakePlaceOf(Transform old)
		{
			mParent = old.mParent;
			if (mParent != null)
				mParent.mChildren[mParent.mChildren.IndexOf(old)] = this;
			foreach (Transform child in old.mChildren)
			{
				child.mParent = this;
				mChildren.Add(child);
			}
			old.mChildren.Clear();
			old.mParent = null;
			mLocalPosition = old.mLocalPosition;
			mLocalRotation = old.mLocalRotation;
			mLocalScale = old.mLocalScale;
		}

		/// <summary>The place among the parent's children (or among the root objects: 0).</summary>
		public int GetSiblingIndex()
		{
			return mParent != null ? mParent.mChildren.IndexOf(this) : 0;
		}

		/// <summary>Moves the transform to that place among its siblings (clamped to the valid range).</summary>
		public void SetSiblingIndex(int index)
		{
			if (mParent == null)
				return;
			List<Transform> siblings = mParent.mChildren;
			siblings.Remove(this);
			index = index < 0 ? 0 : index > siblings.Count ? siblings.Count : index;
			siblings.Insert(index, this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		/// <summary>A child by name or by path of names ("a/b"); inactive children count.</summary>
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.mChildren)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 position
		{
			get
			{
				if (mParent == null)
					return mLocalPosition;
				return mParent.position + mParent.rotation * Vector3.Scale(mParent.lossyScale, mLocalPosition);
			}
			set
			{
				if (mParent == null)
				{
					mLocalPosition = value;
					return;
				}
				Vector3 local = Quaternion.Inverse(mParent.rotation) * (value - mParent.position);
				Vector3 scale = mParent.lossyScale;
				mLocalPosition = new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
			}
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The world scale: the local scales multiplied up the parents.</summary>
		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}
	}
}

/*
 * Stand-in for the Unity engine (not the engine): what the battle's visual effects, the units'
 * animation and the hero viewer call. Nothing is drawn or simulated:
 * - Animator plays no clips: its controller (RuntimeAnimatorController) names the bool parameters,
 *   the layers and the state behaviours; SetBool keeps the values; Play makes a state the layer's
 *   current one, calling OnStateExit on the behaviours for the state left and OnStateEnter for the
 *   state entered.
 * - AnimationCurve and Gradient evaluate as Unity's do (Hermite segments between keys, clamped
 *   outside them; colour and alpha keys blended linearly).
 * - Materials keep the properties set on them (HasProperty: set on this material or the one it was
 *   copied from; no shader declares any). A Renderer's material/materials are its own copies of
 *   the shared ones, made on first use; property blocks are kept per renderer.
 * - A Camera renders nothing: Render fills its target texture with the background colour when it
 *   clears to a solid colour, which ReadPixels/GetPixel then read back.
 * - Particle systems, text meshes, line renderers, colliders, gizmos and static batching hold their
 *   settings only. Random is System.Random. MonoBehaviour.Invoke runs the method by name after the
 *   delay (a coroutine of the behaviour). Input has no keyboard: GetKey is GetKeyDown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	public partial class Object
	{
		public HideFlags hideFlags { get; set; }

		/// <summary>The live objects of the type; components only on active GameObjects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all;
			lock (All)
				all = All.ToArray();
			var result = new List<T>();
			foreach (Object obj in all)
			{
				T typed = obj as T;
				if (typed == null || obj.destroyed)
					continue;
				Component component = obj as Component;
				if (component != null && (component.gameObject == null || !component.gameObject.activeInHierarchy))
					continue;
				GameObject go = obj as GameObject;
				if (go != null && (!go.activeInHierarchy || go.isAsset))
					continue;
				result.Add(typed);
			}
			return result.ToArray();
		}

		/// <summary>A copy placed at the world position and rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T copy = Instantiate(original);
			Transform t = copy is GameObject ? (copy as GameObject).transform : copy is Component ? (copy as Component).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}
	}

	public sealed partial class GameObject
	{
		private string mTag = "Untagged";

		public int layer { get; set; }

		public string tag { get { return mTag; } set { mTag = value ?? "Untagged"; } }
	}

	public partial class Component
	{
		public string tag
		{
			get { return mGameObject != null ? mGameObject.tag : "Untagged"; }
			set { if (mGameObject != null) mGameObject.tag = value; }
		}
	}

	public partial class Transform
	{
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>Turns the transform by the Euler angles (degrees) about its own axes.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}

	public partial class MonoBehaviour
	{
		private const string InvokePrefix = "\u0001Invoke:";

		public static void print(object message)
		{
			Debug.Log(message);
		}

		/// <summary>Calls the method of that name (no parameters) after the delay in seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			MethodInfo method = Lifecycle.FindMethod(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			CoroutineScheduler.Start(this, InvokeAfter(method, time), InvokePrefix + methodName);
		}

		private IEnumerator InvokeAfter(MethodInfo method, float time)
		{
			if (time > 0f)
				yield return new WaitForSeconds(time);
			Lifecycle.Call(this, method);
		}

		/// <summary>Cancels every pending Invoke of this behaviour.</summary>
		public void CancelInvoke()
		{
			CoroutineScheduler.Stop(this, c => c.methodName != null && c.methodName.StartsWith(InvokePrefix, StringComparison.Ordinal));
		}
	}

	public static partial class Resources
	{
		/// <summary>Nothing is held apart from the objects themselves: there is nothing to unload.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			GC.Collect();
			var done = new AsyncOperation();
			done.SetDone();
			return done;
		}
	}

	public static partial class Input
	{
		public static bool anyKeyDown { get { return sDown.Count > 0; } }

		/// <summary>A key of the device is held during the frame it is pressed in.</summary>
		public static bool GetKey(KeyCode key)
		{
			return sDown.Contains(key);
		}
	}

	public static partial class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Acos(float f)
		{
			return (float)Math.Acos(f);
		}

		/// <summary>1 for zero or positive values, -1 for negative ones (Unity's Sign).</summary>
		public static float Sign(float f)
		{
			return f >= 0f ? 1f : -1f;
		}
	}

	public partial struct Vector3
	{
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public void Normalize()
		{
			this = normalized;
		}
	}

	public partial struct Quaternion
	{
		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>The rotation whose z axis is forward and whose y axis is as near upwards as it can be.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 z = forward.normalized;
			if (z.sqrMagnitude < 1E-10f)
				return identity;
			Vector3 x = Vector3.Cross(upwards, z).normalized;
			if (x.sqrMagnitude < 1E-10f)
				x = Vector3.Cross(Mathf.Abs(z.y) < 0.9f ? Vector3.up : Vector3.right, z).normalized;
			Vector3 y = Vector3.Cross(z, x);
			// the rotation matrix has columns x, y, z
			float trace = x.x + y.y + z.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((y.z - z.y) / s, (z.x - x.z) / s, (x.y - y.x) / s, 0.25f * s);
			}
			if (x.x > y.y && x.x > z.z)
			{
				float s = (float)Math.Sqrt(1f + x.x - y.y - z.z) * 2f;
				return new Quaternion(0.25f * s, (y.x + x.y) / s, (z.x + x.z) / s, (y.z - z.y) / s);
			}
			if (y.y > z.z)
			{
				float s = (float)Math.Sqrt(1f + y.y - x.x - z.z) * 2f;
				return new Quaternion((y.x + x.y) / s, 0.25f * s, (z.y + y.z) / s, (z.x - x.z) / s);
			}
			float t = (float)Math.Sqrt(1f + z.z - x.x - y.y) * 2f;
			return new Quaternion((z.x + x.z) / t, (z.y + y.z) / t, 0.25f * t, (x.y - y.x) / t);
		}
	}

	[Serializable]
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public Vector4(float x, float y, float z) : this(x, y, z, 0f)
		{
		}

		public static implicit operator Vector4(Color c)
		{
			return new Vector4(c.r, c.g, c.b, c.a);
		}

		public static implicit operator Color(Vector4 v)
		{
			return new Color(v.x, v.y, v.z, v.w);
		}
	}

	[Serializable]
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	/// <summary>A key of an AnimationCurve: its time, value and the slopes on either side.</summary>
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] private Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		/// <summary>The keys, ordered by time.</summary>
		public Keyframe[] keys
		{
			set
			{
				m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0];
				Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
			}
		}

		/// <summary>Adds a key with flat tangents at its time; returns its index among the keys.</summary>
		public int AddKey(float time, float value)
		{
			var keys = new Keyframe[m_Keys.Length + 1];
			Array.Copy(m_Keys, keys, m_Keys.Length);
			keys[m_Keys.Length] = new Keyframe(time, value, 0f, 0f);
			this.keys = keys;
			return Array.FindIndex(m_Keys, k => k.time == time && k.value == value);
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		/// <summary>
		/// The value at the time: the first key's value before it, the last key's after it, else the
		/// cubic Hermite segment between the two keys around it (their values and slopes).
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe a = m_Keys[i - 1], b = m_Keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
				return a.value;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
		}
	}

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		[SerializeField] private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		[SerializeField] private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>The colour at the time (0..1): colour and alpha each blended between their keys.</summary>
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (m_ColorKeys != null && m_ColorKeys.Length > 0)
			{
				var keys = (GradientColorKey[])m_ColorKeys.Clone();
				Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
				float r = Blend(keys.Length, i => keys[i].time, i => keys[i].color.r, time);
				float g = Blend(keys.Length, i => keys[i].time, i => keys[i].color.g, time);
				float b2 = Blend(keys.Length, i => keys[i].time, i => keys[i].color.b, time);
				c = new Color(r, g, b2, 1f);
			}
			if (m_AlphaKeys != null && m_AlphaKeys.Length > 0)
			{
				var keys = (GradientAlphaKey[])m_AlphaKeys.Clone();
				Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
				c.a = Blend(keys.Length, i => keys[i].time, i => keys[i].alpha, time);
			}
			return c;
		}

		private static float Blend(int count, Func<int, float> timeOf, Func<int, float> valueOf, float time)
		{
			if (time <= timeOf(0))
				return valueOf(0);
			for (int i = 1; i < count; i++)
			{
				if (time <= timeOf(i))
				{
					float span = timeOf(i) - timeOf(i - 1);
					float t = span <= 0f ? 1f : (time - timeOf(i - 1)) / span;
					return valueOf(i - 1) + (valueOf(i) - valueOf(i - 1)) * t;
				}
			}
			return valueOf(count - 1);
		}
	}

	public static class Random
	{
		private static readonly System.Random sRandom = new System.Random();

		/// <summary>A number in [0, 1].</summary>
		public static float value
		{
			get
			{
				lock (sRandom)
					return (float)sRandom.NextDouble();
			}
		}

		/// <summary>A number in [min, max].</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class StaticBatchingUtility
	{
		/// <summary>Combining meshes only saves draw calls: nothing is drawn here.</summary>
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
		{
		}
	}

	public partial class Shader : Object
	{
		private static readonly Dictionary<string, int> sIds = new Dictionary<string, int>();

		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		/// <summary>One number per property name, the same for the whole run.</summary>
		public static int PropertyToID(string name)
		{
			lock (sIds)
			{
				int id;
				if (!sIds.TryGetValue(name, out id))
				{
					id = sIds.Count + 1;
					sIds[name] = id;
				}
				return id;
			}
		}
	}

	public partial class Material
	{
		private readonly Dictionary<string, object> mProperties = new Dictionary<string, object>();

		public Material()
		{
		}

		/// <summary>A copy of the source material: its shader and properties.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (var pair in source.mProperties)
				mProperties[pair.Key] = pair.Value;
		}

		public Shader shader { get; set; }

		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { mProperties["_MainTex"] = value; } }

		public bool HasProperty(string propertyName)
		{
			return mProperties.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			mProperties[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			object value;
			if (!mProperties.TryGetValue(propertyName, out value))
				return new Color(0f, 0f, 0f, 0f);
			return value is Vector4 ? (Color)(Vector4)value : (Color)value;
		}

		public void SetFloat(string propertyName, float value)
		{
			mProperties[propertyName] = value;
		}

		public void SetVector(string propertyName, Vector4 vector)
		{
			mProperties[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName)
		{
			object value;
			if (!mProperties.TryGetValue(propertyName, out value))
				return new Vector4();
			return value is Color ? (Vector4)(Color)value : (Vector4)value;
		}

		/// <summary>Tiling and offset of a texture are the xy and zw of its "_ST" vector.</summary>
		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			Vector4 st = HasProperty(propertyName + "_ST") ? GetVector(propertyName + "_ST") : new Vector4(1f, 1f, 0f, 0f);
			SetVector(propertyName + "_ST", new Vector4(scale.x, scale.y, st.z, st.w));
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			Vector4 st = HasProperty(propertyName + "_ST") ? GetVector(propertyName + "_ST") : new Vector4(1f, 1f, 0f, 0f);
			SetVector(propertyName + "_ST", new Vector4(st.x, st.y, offset.x, offset.y));
		}

		private T Get<T>(string propertyName)
		{
			object value;
			return mProperties.TryGetValue(propertyName, out value) && value is T ? (T)value : default(T);
		}
	}

	/// <summary>Per-renderer property values drawn over the material's (by property id).</summary>
	public sealed class MaterialPropertyBlock
	{
		internal readonly Dictionary<int, Vector4> mValues = new Dictionary<int, Vector4>();

		public bool isEmpty { get { return mValues.Count == 0; } }

		public void SetColor(int nameID, Color value)
		{
			mValues[nameID] = value;
		}

		public Vector4 GetVector(int nameID)
		{
			Vector4 value;
			return mValues.TryGetValue(nameID, out value) ? value : new Vector4();
		}
	}

	public partial class Renderer
	{
		[SerializeField] private Material[] m_Materials = new Material[0];
		private readonly HashSet<Material> mOwnInstances = new HashSet<Material>();
		private readonly MaterialPropertyBlock mBlock = new MaterialPropertyBlock();

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>The renderer's own copy of its first material (made on first use).</summary>
		public Material material
		{
			get { return m_Materials.Length > 0 ? materials[0] : null; }
			set { sharedMaterial = value; }
		}

		/// <summary>The renderer's own copies of its materials (made on first use).</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Material m = m_Materials[i];
					if (m != null && !mOwnInstances.Contains(m))
					{
						m = new Material(m) { name = m.name + " (Instance)" };
						mOwnInstances.Add(m);
						m_Materials[i] = m;
					}
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}

		public void GetPropertyBlock(MaterialPropertyBlock properties)
		{
			properties.mValues.Clear();
			foreach (var pair in mBlock.mValues)
				properties.mValues[pair.Key] = pair.Value;
		}

		/// <summary>Keeps a copy of the block's values; null clears them.</summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			mBlock.mValues.Clear();
			if (properties == null)
				return;
			foreach (var pair in properties.mValues)
				mBlock.mValues[pair.Key] = pair.Value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
	}

	public class Collider : Component
	{
	}

	public class TextMesh : Component
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private Color m_Color = Color.white;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class ParticleSystem : Component
	{
		[SerializeField] private Color m_StartColor = Color.white;
		[SerializeField] private bool m_EmissionEnabled = true;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>The colour a particle starts with.</summary>
		public struct MinMaxGradient
		{
			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public Color color { get; set; }

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}

		/// <summary>The system's main settings; setting a value sets it on the system.</summary>
		public struct MainModule
		{
			private readonly ParticleSystem mSystem;

			internal MainModule(ParticleSystem system)
			{
				mSystem = system;
			}

			public MinMaxGradient startColor
			{
				get { return new MinMaxGradient(mSystem.m_StartColor); }
				set { mSystem.m_StartColor = value.color; }
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem mSystem;

			internal EmissionModule(ParticleSystem system)
			{
				mSystem = system;
			}

			public bool enabled
			{
				get { return mSystem.m_EmissionEnabled; }
				set { mSystem.m_EmissionEnabled = value; }
			}
		}
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	[Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4,
	}

	public partial class Camera
	{
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public DepthTextureMode depthTextureMode { get; set; }
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public RenderTexture targetTexture { get; set; }

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
		}

		/// <summary>Draws nothing; a solid-colour clear fills the target texture.</summary>
		public void Render()
		{
			if (targetTexture != null && clearFlags == CameraClearFlags.SolidColor)
				targetTexture.mPixel = backgroundColor;
		}

		/// <summary>The point at the screen position, position.z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Ray ray = ScreenPointToRay(position);
			float along = Vector3.Dot(ray.direction, transform.forward);
			return ray.origin + ray.direction * (along > 1E-06f ? position.z / along : position.z);
		}
	}

	public partial class RenderTexture
	{
		internal Color mPixel;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>The texture reads and ReadPixels copies from.</summary>
		public static RenderTexture active { get; set; }

		public bool Create()
		{
			return true;
		}
	}

	public partial class Texture2D
	{
		/// <summary>The stand-in keeps one colour for the whole image: what ReadPixels last read.</summary>
		internal Color mPixel;

		public Color GetPixel(int x, int y)
		{
			return mPixel;
		}
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		public float time { get; set; }
		public string stringParameter { get; set; }
	}

	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9,
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; } = AnimatorControllerParameterType.Bool;
	}

	/// <summary>An animator controller asset: its bool parameters, layers and state behaviours.</summary>
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] internal string[] m_Parameters = new string[0];
		[SerializeField] internal string[] m_Layers = { "Base Layer" };
		[SerializeField] internal StateMachineBehaviour[] m_Behaviours = new StateMachineBehaviour[0];
	}

	public struct AnimatorStateInfo
	{
		internal int mFullPathHash;
		internal float mNormalizedTime;

		public int fullPathHash { get { return mFullPathHash; } }
		public float normalizedTime { get { return mNormalizedTime; } }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController m_Controller;
		private readonly Dictionary<int, bool> mBools = new Dictionary<int, bool>();
		private readonly Dictionary<int, AnimatorStateInfo> mStates = new Dictionary<int, AnimatorStateInfo>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { m_Controller = value; }
		}

		/// <summary>A controller is set and the object is active.</summary>
		public bool isInitialized
		{
			get { return m_Controller != null && gameObject != null && gameObject.activeInHierarchy; }
		}

		public float speed { get; set; } = 1f;

		public AnimatorControllerParameter[] parameters
		{
			get
			{
				if (m_Controller == null)
					return new AnimatorControllerParameter[0];
				return Array.ConvertAll(m_Controller.m_Parameters, n => new AnimatorControllerParameter { name = n });
			}
		}

		public int layerCount { get { return m_Controller != null ? m_Controller.m_Layers.Length : 0; } }

		public int GetLayerIndex(string layerName)
		{
			return m_Controller != null ? Array.IndexOf(m_Controller.m_Layers, layerName) : -1;
		}

		/// <summary>The behaviours of the controller's states that are of the type.</summary>
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			if (m_Controller == null)
				return new T[0];
			var result = new List<T>();
			foreach (StateMachineBehaviour behaviour in m_Controller.m_Behaviours)
			{
				if (behaviour is T)
					result.Add((T)behaviour);
			}
			return result.ToArray();
		}

		public void SetBool(string name, bool value)
		{
			SetBool(StringToHash(name), value);
		}

		public void SetBool(int id, bool value)
		{
			mBools[id] = value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info;
			mStates.TryGetValue(layerIndex, out info);
			return info;
		}

		public void Play(string stateName)
		{
			Play(StringToHash(stateName), -1, float.NegativeInfinity);
		}

		public void Play(string stateName, int layer)
		{
			Play(StringToHash(stateName), layer, float.NegativeInfinity);
		}

		/// <summary>
		/// Makes the state the layer's current one (layer -1: the first), at normalizedTime (or 0);
		/// the behaviours are told the state left and the state entered.
		/// </summary>
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			if (layer < 0)
				layer = 0;
			AnimatorStateInfo left;
			bool hadState = mStates.TryGetValue(layer, out left);
			var entered = new AnimatorStateInfo
			{
				mFullPathHash = stateNameHash,
				mNormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime,
			};
			mStates[layer] = entered;
			foreach (StateMachineBehaviour behaviour in GetBehaviours<StateMachineBehaviour>())
			{
				if (hadState)
					behaviour.OnStateExit(this, left, layer);
				behaviour.OnStateEnter(this, entered, layer);
			}
		}

		/// <summary>The CRC-32 of the name, as an int.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}
	}

	/// <summary>A clip of an Animation as it plays: its name and speed.</summary>
	public class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; } = 1f;
	}

	public partial class Animation : IEnumerable
	{
		private readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		/// <summary>The state of the clip of that name, null when there is none.</summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationClip clip;
				if (!mClips.TryGetValue(name, out clip) && (m_Animation == null || m_Animation.name != name))
					return null;
				AnimationState state;
				if (!mStates.TryGetValue(name, out state))
				{
					state = new AnimationState { name = name, clip = clip ?? m_Animation };
					mStates[name] = state;
				}
				return state;
			}
		}

		/// <summary>The states of the clips (added ones, and the default clip).</summary>
		public IEnumerator GetEnumerator()
		{
			var names = new List<string>(mClips.Keys);
			if (m_Animation != null && !names.Contains(m_Animation.name))
				names.Insert(0, m_Animation.name);
			var states = new List<AnimationState>();
			foreach (string n in names)
				states.Add(this[n]);
			return states.GetEnumerator();
		}
	}

	public class TouchScreenKeyboard
	{
		public bool done { get; internal set; }
	}

	/// <summary>The Java class side of an Android SDK stand-in: its static fields and methods.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}

	public partial class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject(string className, bool isClass)
		{
			mType = FindClass(className);
		}

		public T GetStatic<T>(string fieldName)
		{
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
			FieldInfo field = mType.GetField(fieldName, flags);
			if (field != null)
				return (T)field.GetValue(null);
			PropertyInfo property = mType.GetProperty(fieldName, flags);
			if (property == null)
				throw new AndroidJavaException("java.lang.NoSuchFieldError: " + mType.Name + "." + fieldName);
			return (T)property.GetValue(null);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			args = args ?? new object[0];
			MethodInfo method = Array.Find(mType.GetMethods(BindingFlags.Public | BindingFlags.Static), m => m.Name == methodName && m.GetParameters().Length == args.Length);
			if (method == null)
				throw new AndroidJavaException("java.lang.NoSuchMethodError: " + mType.Name + "." + methodName + " with " + args.Length + " arguments");
			try
			{
				object value = method.Invoke(null, args);
				return value == null ? default(T) : (T)value;
			}
			catch (TargetInvocationException e)
			{
				throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}

		/// <summary>No Java reference is held: nothing to release.</summary>
		public void Dispose()
		{
		}
	}
}

namespace UnityEngine.UI
{
	public partial class InputField
	{
		/// <summary>The touch keyboard the field opened: none here.</summary>
		protected TouchScreenKeyboard m_Keyboard;

		protected virtual void LateUpdate()
		{
		}
	}

	/// <summary>A drop-down list of options; value is the index of the chosen one.</summary>
	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEngine.Events.UnityEvent<int>
		{
		}

		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		[SerializeField] private Text m_CaptionText;
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
		private readonly List<OptionData> mOptions = new List<OptionData>();
		private int mValue;

		public List<OptionData> options { get { return mOptions; } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		/// <summary>Choosing another option shows its text in the caption and tells the listeners.</summary>
		public int value
		{
			get { return mValue; }
			set
			{
				if (value == mValue || mOptions.Count == 0)
					return;
				mValue = Mathf.Clamp(value, 0, mOptions.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(mValue);
			}
		}

		public void RefreshShownValue()
		{
			if (m_CaptionText != null)
				m_CaptionText.text = mValue < mOptions.Count ? mOptions[mValue].text : string.Empty;
		}
	}
}

namespace TMPro
{
	public abstract partial class TMP_Text
	{
		public float alpha
		{
			get { return color.a; }
			set
			{
				UnityEngine.Color c = color;
				c.a = value;
				color = c;
			}
		}
	}

	/// <summary>TextMesh Pro text placed in the world (not on a canvas).</summary>
	public class TextMeshPro : TMP_Text
	{
	}
}

/*
 * Stand-in for the Unity engine (not the engine): what the battle's view layer calls on vectors,
 * cameras, animations and the screen. The screen is a fixed 1280x720 surface that nothing is drawn
 * on; a Camera projects through it as a perspective camera does (ScreenPointToRay from its
 * transform and field of view); an Animation holds its clips by name and plays nothing: a clip
 * played is playing until Stop.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial struct Vector3
	{
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}
	}

	public partial struct Vector2
	{
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }

		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		/// <summary>The unsigned angle in degrees between the two directions.</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1E-15f)
				return 0f;
			float cos = Mathf.Clamp((from.x * to.x + from.y * to.y) / d, -1f, 1f);
			return (float)Math.Acos(cos) * Mathf.Rad2Deg;
		}
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public partial class Camera
	{
		public float fieldOfView { get; set; } = 60f;
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The ray from the camera through the screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)pixelWidth / pixelHeight;
			float sx = (position.x / pixelWidth * 2f - 1f) * tan * aspect;
			float sy = (position.y / pixelHeight * 2f - 1f) * tan;
			return new Ray(transform.position, transform.rotation * new Vector3(sx, sy, 1f));
		}
	}

	public partial class Animation
	{
		private readonly Dictionary<string, AnimationClip> mClips = new Dictionary<string, AnimationClip>();

		public bool playAutomatically { get; set; }
		public bool animatePhysics { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			mClips[newName] = clip;
		}

		public void RemoveClip(string clipName)
		{
			mClips.Remove(clipName);
		}

		public bool Play(string animation)
		{
			AnimationClip clip;
			isPlaying = mClips.TryGetValue(animation, out clip) && clip != null;
			return isPlaying;
		}
	}
}

/*
 * Stand-in for the Unity engine (not the engine): rendering objects. Textures hold their size;
 * meshes, materials, cameras and animations are empty holders; renderers hold their sorting;
 * nothing is drawn. A Camera has no screen to project on: WorldToScreenPoint returns the point it
 * is given. An Animation plays nothing: isPlaying is true from Play to Stop.
 */
namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		/// <summary>Takes the size of a PNG or JPEG image (the stand-in keeps no pixels); false for other data.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!StandIn.ImageSize.Read(data, out w, out h))
				return false;
			width = w;
			height = h;
			return true;
		}

		public void LoadRawTextureData(byte[] data)
		{
		}

		public void Apply()
		{
		}

		/// <summary>A blank image: the stand-in has nothing to encode.</summary>
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			mPixel = RenderTexture.active != null ? RenderTexture.active.mPixel : mPixel;
		}
	}

	public partial class RenderTexture : Texture
	{
		public RenderBuffer colorBuffer { get { return new RenderBuffer(); } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer(); } }
	}

	public struct RenderBuffer
	{
	}

	public static class Graphics
	{
		public static RenderBuffer activeColorBuffer { get; private set; }
		public static RenderBuffer activeDepthBuffer { get; private set; }

		public static void SetRenderTarget(RenderTexture target)
		{
			activeColorBuffer = target.colorBuffer;
			activeDepthBuffer = target.depthBuffer;
		}

		public static void SetRenderTarget(RenderBuffer color, RenderBuffer depth)
		{
			activeColorBuffer = color;
			activeDepthBuffer = depth;
		}
	}

	public partial struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class Mesh : Object
	{
	}

	public partial class Material : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public partial class Animation : Behaviour
	{
		[SerializeField] private AnimationClip m_Animation;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

		public bool isPlaying { get; private set; }

		public bool Play()
		{
			isPlaying = m_Animation != null;
			return isPlaying;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public partial class Renderer : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private int m_SortingOrder;
		[SerializeField] private string m_SortingLayerName = "Default";

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
	}

	public partial class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}
}

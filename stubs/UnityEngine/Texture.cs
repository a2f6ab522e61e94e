/*
 * Stand-in for the Unity engine (not the engine): rendering objects. Textures hold their size;
 * meshes, materials, cameras and animations are empty holders; nothing is drawn. A Camera has no
 * screen to project on: WorldToScreenPoint returns the point it is given.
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

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>A blank image: the stand-in has nothing to encode.</summary>
		public byte[] EncodeToPNG()
		{
			return new byte[0];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}
	}

	public class RenderTexture : Texture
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

	public struct Rect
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

	public class Material : Object
	{
	}

	public class Animation : Behaviour
	{
	}

	public class Camera : Behaviour
	{
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}
}

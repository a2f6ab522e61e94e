/*
 * A colour of four bytes, red, green, blue and alpha; as one uint it is 0xRRGGBBAA.
 */
namespace Shared
{
	public struct Color32
	{
		public byte R, G, B, A;

		public Color32(byte r, byte g, byte b, byte a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public Color32(uint rgba)
			: this((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba)
		{
		}

		public uint AsUInt32()
		{
			return (uint)R << 24 | (uint)G << 16 | (uint)B << 8 | A;
		}
	}
}

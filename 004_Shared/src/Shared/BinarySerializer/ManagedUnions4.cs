/*
 * Lays an int, uint and float over the same four bytes, exposed as byte0 to byte3 in the machine's
 * own byte order.
 */
using System.Runtime.InteropServices;

namespace Shared.BinarySerializer
{
	[StructLayout(LayoutKind.Explicit)]
	public struct ManagedUnions4
	{
		[FieldOffset(0)]
		public int intValue;
		[FieldOffset(0)]
		public uint uintValue;
		[FieldOffset(0)]
		public float floatValue;

		[FieldOffset(0)]
		public byte byte0;
		[FieldOffset(1)]
		public byte byte1;
		[FieldOffset(2)]
		public byte byte2;
		[FieldOffset(3)]
		public byte byte3;
	}
}

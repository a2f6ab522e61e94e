/*
 * Lays a char, short and ushort over the same two bytes, exposed as byte0 and byte1 in the
 * machine's own byte order.
 */
using System.Runtime.InteropServices;

namespace Shared.BinarySerializer
{
	[StructLayout(LayoutKind.Explicit)]
	public struct ManagedUnions2
	{
		[FieldOffset(0)]
		public char charValue;		
		[FieldOffset(0)] 
		public short shortValue;	
		[FieldOffset(0)] 
		public ushort ushortValue;	


		[FieldOffset(0)]
		public byte byte0;
		[FieldOffset(1)]
		public byte byte1;

		public byte[] Bytes
		{
		    get
		    {
				return new []{byte0,byte1};       
		    }
		}
	} 
}

/*
 * Reads the two bytes at bufferPos into byte0 then byte1 and returns them as a short, advancing
 * bufferPos by two.
 */
namespace Shared.BinarySerializer.TypeReaders
{
	internal class ShortReader_01: IShortReader
	{
	    public short read(byte[] buffer, ref int bufferPos)
		{
			ManagedUnions2 unions64;
			unions64.shortValue = 0;
			unions64.ushortValue = 0;
			unions64.charValue = (char)0;

			unions64.byte0 = buffer[bufferPos++];
			unions64.byte1 = buffer[bufferPos++];
			return unions64.shortValue;
		}
	}
}

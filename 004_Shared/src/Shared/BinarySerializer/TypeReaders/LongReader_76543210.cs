/*
 * Assembles a long from the eight bytes at bufferPos, the first going into byte7 and the last into
 * byte0, and advances bufferPos by eight.
 */
namespace Shared.BinarySerializer.TypeReaders
{
	internal class LongReader_76543210: ILongReader
	{
	    public long read(byte[] buffer, ref int bufferPos)
		{
			ManagedUnions8 unions64;
			unions64.intValue = 0;
			unions64.uintValue = 0;
			unions64.floatValue = 0;
			unions64.longValue = 0;
			unions64.ulongValue = 0;
			// Assigning longValue first satisfies C#'s definite-assignment rule, which allows
			// reading it after the byte stores.
			unions64.doubleValue = 0;

			unions64.byte7 = buffer[bufferPos++];
			unions64.byte6 = buffer[bufferPos++];
			unions64.byte5 = buffer[bufferPos++];
			unions64.byte4 = buffer[bufferPos++];
			unions64.byte3 = buffer[bufferPos++];
			unions64.byte2 = buffer[bufferPos++];
			unions64.byte1 = buffer[bufferPos++];
			unions64.byte0 = buffer[bufferPos++];
			return unions64.longValue;;
		}
	}
}

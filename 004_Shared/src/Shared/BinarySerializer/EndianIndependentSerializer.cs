/*
 * Picks, once, the readers and writers that put multi-byte values on the wire little-endian first
 * whatever the machine's own byte order: on a little-endian machine the union bytes go out in
 * order, on a big-endian one reversed.
 */
using System;
using Shared.BinarySerializer.TypeReaders;
using Shared.BinarySerializer.TypeWriters;

namespace Shared.BinarySerializer
{
	internal static class EndianIndependentSerializer
	{
		/// <summary>
		/// These fields stay null until init runs; ManagedReader's static constructor calls init
		/// before any value is read.
		/// </summary>
		public static ICharWriter charWriter;
		public static IShortWriter shortWriter;
		public static IIntWriter intWriter;
		public static ILongWriter longWriter;
		public static IFloatWriter floatWriter;
		public static IDoubleWriter doubleWriter;

		public static ICharReader charReader;
		public static IShortReader shortReader;
		public static IIntReader intReader;
		public static ILongReader longReader;
		public static IFloatReader floatReader;
		public static IDoubleReader doubleReader;

		/// <summary>
		/// Each branch sets all twelve fields, so one call leaves every reader and writer ready.
		/// </summary>
		public static void init()
		{
			// charWriter is the last field set in either branch, so a non-null charWriter means
			// the rest are already filled, and a later call returns without replacing them.
			if (charWriter != null)
				return;
			// BitConverter.IsLittleEndian gives the byte order of the machine running the code,
			// not of the data, so the choice is made per process.
			if (BitConverter.IsLittleEndian)
			{
				charReader = new CharReader_01();
				shortReader = new ShortReader_01();
				intReader = new IntReader_0123();
				longReader = new LongReader_01234567();
				floatReader = new FloatReader_0123();
				doubleReader = new DoubleReader_01234567();
				shortWriter = new ShortWriter_01();
				intWriter = new IntWriter_0123();
				longWriter = new LongWriter_01234567();
				floatWriter = new FloatWriter_0123();
				doubleWriter = new DoubleWriter_01234567();
				charWriter = new CharWriter_01();
			}
			else
			{
				// Reversed readers and writers make a big-endian machine produce and accept the
				// same bytes as a little-endian one.
				charReader = new CharReader_10();
				shortReader = new ShortReader_10();
				intReader = new IntReader_3210();
				longReader = new LongReader_76543210();
				floatReader = new FloatReader_3210();
				doubleReader = new DoubleReader_76543210();
				shortWriter = new ShortWriter_10();
				intWriter = new IntWriter_3210();
				longWriter = new LongWriter_76543210();
				floatWriter = new FloatWriter_3210();
				doubleWriter = new DoubleWriter_76543210();
				charWriter = new CharWriter_10();
			}
		}
	}
}

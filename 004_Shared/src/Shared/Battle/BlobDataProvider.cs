/*
 * The records of one static-data blob (Assets/LogicResources/Runtime/Logic/Blobs/algorithms.bytes
 * or resources.bytes), by key. A blob is written with the project's binary serializer
 * (ProtocolWriter, read back with ProtocolReader): an int, the number of records, then each record
 * as a byte (its table: an AlgorithmsType, or a resource type), a ushort (its number in the table)
 * and a byte[] (its data, as the record's static-data class serializes itself). The key of a
 * record is table << 16 | number, the layout of AlgorithmID.GetHashCode. An empty blob is the int
 * 0. A subclass gives the bytes to Init; until then, or when they do not read (logged), there are
 * no records.
 */
using System;
using System.Collections.Generic;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Shared.Battle
{
	public class BlobDataProvider
	{
		private readonly Dictionary<int, byte[]> mRecords = new Dictionary<int, byte[]>();

		/// <summary>
		/// The records by key (see the file's header).
		/// </summary>
		public Dictionary<int, byte[]> GetData()
		{
			return mRecords;
		}

		protected void Init(byte[] data)
		{
			mRecords.Clear();
			if (data == null)
			{
				Log.e("BlobDataProvider: no data");
				return;
			}

			try
			{
				DataReader reader = ProtocolReader.ThreadInstance(ByteArray.AssumeControl(data));
				int count = 0;
				reader.Add(ref count);
				for (int i = 0; i < count; i++)
				{
					byte table = 0;
					ushort number = 0;
					byte[] record = null;
					reader.Add(ref table);
					reader.Add(ref number);
					reader.Add(ref record);
					mRecords[table << 16 | number] = record;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
			{
				Log.e("BlobDataProvider: the data is no blob: {0}", e.Message);
				mRecords.Clear();
			}
		}
	}
}

/*
 * Single values wrapped so they can be sent as data structs: a long, a bool and a string.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public sealed class ObjectValueLong : IDataStruct
	{
		public long value;

		/// <summary>
		/// The parameterless constructor lets the model factory create the struct before reading
		/// into it.
		/// </summary>
		public ObjectValueLong()
		{
		}

		public ObjectValueLong(long value)
		{
			this.value = value;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			// The same Add(ref value) writes the field when saving and fills it when reading, so
			// one method serves both directions.
			saver.Add(ref value);
			return true;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}

	public sealed class ObjectValueBoolean : IDataStruct
	{
		public bool value;

		public ObjectValueBoolean()
		{
		}

		public ObjectValueBoolean(bool value)
		{
			this.value = value;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref value);
			return true;
		}

		public override string ToString()
		{
			// bool.ToString gives "True" or "False".
			return value.ToString();
		}
	}

	public sealed class ObjectValueString : IDataStruct
	{
		public string value;

		public ObjectValueString()
		{
		}

		public ObjectValueString(string value)
		{
			this.value = value;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref value);
			return true;
		}

		public override string ToString()
		{
			// Returns the value itself, so a null string gives null rather than an empty string.
			return value;
		}
	}
}

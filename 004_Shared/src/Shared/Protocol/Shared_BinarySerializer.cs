/*
 * Holds ObjectValueShortArray, which wraps a short array so it can be serialized as an
 * IDataStruct, and a SpinLock that does nothing, in the RemoteProfiler namespace.
 */
using System;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public sealed class ObjectValueShortArray : IDataStruct
	{
		public short[] value;

		public ObjectValueShortArray()
		{
		}

		public ObjectValueShortArray(short[] value)
		{
			this.value = value;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref value);
			return true;
		}
	}
}

namespace RemoteProfiler
{
	// Null object
	internal struct SpinLock
	{
		/// <summary>
		/// On first use, checks whether System.Threading.SpinLock can be resolved by name, and if
		/// so logs an error through Log.e.
		/// </summary>
		static SpinLock()
		{
			try
			{
				if(Type.GetType("System.Threading.SpinLock") != null)
				{
					Log.e("System.Threading.SpinLock override detected!!! This is a problem!");
				}
			}
			finally {}
		}

		/// <summary>
		/// Does nothing; res keeps the value the caller passed.
		/// </summary>
		public void Enter(ref bool res)
		{
		}

		public void Exit()
		{
		}
	}
}

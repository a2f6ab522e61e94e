/*
 * A DataWriter with its own ModelFactory that an object pool can hold. The pool records itself as
 * owner through Initialize, and Collect resets the writer for reuse.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Protocol
{
	public sealed class ProtocolWriter : DataWriter, ICollectable
	{
		private IObjectPool mOwner;

		public ProtocolWriter() : base(new ModelFactory())
		{
		}

		void ICollectable.Initialize(IObjectPool owner)
		{
			mOwner = owner;
		}

		void ICollectable.Collect()
		{
			Reset();
		}

		void ICollectable.Restore()
		{

		}

		IObjectPool ICollectable.Owner
		{
			get { return mOwner; }
		}
	}
}

/*
 * Each Writers singleton owns one ProtocolWriter. getWriter resets it before returning it, so the
 * next call clears a writer handed out earlier.
 */
namespace Shared.Protocol
{
	public sealed class Writers : ThreadSingleton<Writers>
	{
		private readonly ProtocolWriter	mWriter	=	new ProtocolWriter(); //переиспользование domainFactory

		public Writers()
		{
		}

		public static ProtocolWriter getWriter()
		{
			var	w	=	ThreadSingleton<Writers>.Instance.mWriter;
			w.Reset();
			return	w;
		}

		protected override void Dispose()
		{
			mWriter.Reset();
		}
	}
}

namespace Shared.Battle
{
	/// <summary>
	/// Battle World t may contain some untrusted state.
	/// </summary>
	public enum WorldType : byte
	{
		Trusted,
		Untrusted,

		/// <summary>
		/// The world of this program: on the client, the untrusted one.
		/// </summary>
		Local = Untrusted,
	}
}

namespace Shared.Battle
{
	/// <summary>
	/// Battle World t may contain some untrusted state.
	/// </summary>
	public enum WorldType : byte
	{
		Trusted,
		Untrusted
	}
}

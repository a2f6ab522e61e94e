/// <summary>
/// Contract for objects that report an unsigned integer id through getUid.
/// </summary>
public interface IUid
{
	uint getUid();
}

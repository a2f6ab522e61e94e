/*
 * A data file of the game's resources (not a Unity asset), read whole each time it is asked for.
 */
namespace Client
{
	public interface IResourceFile
	{
		string ReadAllText();

		byte[] ReadAllBytes();
	}
}

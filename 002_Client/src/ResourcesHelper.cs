/*
 * Paths of the GUI's numbered resources (the icons the battle data names by id, such as an
 * ability's joystick icon): Assets/_DATA/GUI/Icons/<id>.png; id 0 names none.
 */
public static class ResourcesHelper
{
	public static string GetGuiResource(ushort id)
	{
		return id == 0 ? null : SharedConstants.DataPath + "GUI/Icons/" + id + ".png";
	}
}

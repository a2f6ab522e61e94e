/*
 * Which resources a battle used, as ResourceUsageHelper reads it from XML (XmlSerializer). It holds
 * nothing yet: the battle's resource usage collector will give it its contents.
 */
namespace Client
{
	public class ResourceUsageStatistics
	{
	}
}

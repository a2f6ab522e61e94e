/*
 * Reads resource usage statistics from their XML (System.Xml.Serialization's form of
 * ResourceUsageStatistics).
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Client
{
	public static class ResourceUsageHelper
	{
		/// <summary>
		/// Text that does not read is logged and gives empty statistics.
		/// </summary>
		public static ResourceUsageStatistics DeserialiseFromXml(string xml)
		{
			try
			{
				using (var reader = new StringReader(xml))
				{
					return (ResourceUsageStatistics)new XmlSerializer(typeof(ResourceUsageStatistics)).Deserialize(reader);
				}
			}
			catch (InvalidOperationException e)
			{
				Log.e("ResourceUsageHelper: the text is no resource usage statistics: {0}", e.Message);
				return new ResourceUsageStatistics();
			}
		}
	}
}

/*
 * One AI template of the design data, read from the files of Assets/LogicResources/Runtime/Data/Ai:
 * each file a storage document (XML of CStorageSerializer) whose root folder holds one folder a
 * template. Only CreateFromXDoc is called yet: each template keeps its folder, for the readers the
 * AI will need.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Shared.Battle
{
	public class AiTemplateDescData
	{
		private readonly StorageFolder mData;

		private AiTemplateDescData(StorageFolder data)
		{
			mData = data;
		}

		/// <summary>
		/// The templates of one file in file order; none, logged, when the document is no storage
		/// document.
		/// </summary>
		public static IEnumerable<AiTemplateDescData> CreateFromXDoc(XDocument xDoc)
		{
			var templates = new List<AiTemplateDescData>();
			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(xDoc, root, false))
			{
				Log.e("AiTemplateDescData: the document holds no AI templates");
				return templates;
			}

			foreach (StorageItem item in root.Items)
			{
				var folder = item as StorageFolder;
				if (folder != null)
				{
					templates.Add(new AiTemplateDescData(folder));
				}
			}
			return templates;
		}
	}
}

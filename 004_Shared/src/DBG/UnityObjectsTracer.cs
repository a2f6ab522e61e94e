/*
 * Builds snapshots of loaded Unity objects, grouped by a "type:name" key with a count.
 * GetObjectsList rebuilds vTable from Resources.FindObjectsOfTypeAll and skips editor types.
 * StoreResourceList copies the current table into vFreezedTable. DumpNewResources returns an empty
 * string.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace DBG
{
	internal class UnityObjectsTracer 
	{	
	    public UnityObjectsTracer()
	    {
	    }
		
		
		class ObjectInfo {
			public Type type;
			public string name;
			public int nCount;
			
			public ObjectInfo(UnityEngine.Object obj) {
				nCount = 1;
				type = obj.GetType();
				name = obj.name;
				
				var tex2d = obj as Texture2D;
				if (tex2d != null) {
					// The size goes only into the display name, not the key. A 512x256 texture
					// named "sky" shows as "sky512x256".
					name += tex2d.width.ToString() + "x" + tex2d.height.ToString();
				}
			}
			
			public override string ToString() {
				return type.ToString() + ":" + name + "[" + nCount.ToString() + "]";
			}
		};
		
		static private Dictionary<string, ObjectInfo> vTable =  new Dictionary<string, ObjectInfo>();		
		static Dictionary<string, ObjectInfo> vFreezedTable = new Dictionary<string, ObjectInfo>();

		
		static private void GetObjectsList() 
		{
			lock (vTable)
			{
				vTable.Clear();
				var objs = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
				var count = objs.Length;
				for (int i = 0; i < count; ++i) 				
				{
					var item = objs[i];
					// Skips any object whose full type name contains "UnityEditor.".
					if (!item.GetType().ToString().Contains("UnityEditor."))
					{
						// Objects that share a type and name fall under one key. The first builds
						// an ObjectInfo with a count of 1, and each later match increments it.
						var itemName = item.GetType().ToString() + ":" + item.name;
						if (vTable.ContainsKey(itemName))
						{
							vTable[itemName].nCount++;
						}
						else
						{
							vTable.Add(itemName, new ObjectInfo(item));
						}
					}
				}
			}
		}	

		[Conditional("DBG_STUFF")]
		static public void StoreResourceList() {
			lock(vTable) {
				vFreezedTable.Clear();
				foreach(var item in vTable)
				{
					// Copies references to the same ObjectInfo objects. GetObjectsList clears the
					// table and rebuilds it with new ones, so the frozen counts stay as they were.
					vFreezedTable.Add(item.Key, item.Value);
				}
			}
		}
		
		static public string DumpNewResources()
		{
			StringBuilder buf  = new StringBuilder();
			
			return buf.ToString();
		}
	}
}

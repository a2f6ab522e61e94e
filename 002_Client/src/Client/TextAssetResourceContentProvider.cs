/*
 * Supplies resource bytes for the resource checker by loading the path as a TextAsset through
 * ResourceSystem and returning its raw bytes, or null when no asset loads.
 */
using UnityEngine;
using Shared;
using Client;

namespace Client
{
    public class TextAssetResourceContentProvider : Shared.ResourceChecker.IResourceContentProvider
    {
	    byte[] Shared.ResourceChecker.IResourceContentProvider.GetResourceBytes(string objPath)
        {
	        TextAsset asset = ResourceSystem.Instance.LoadAsset<TextAsset>(objPath);
	        if (asset == null) 
			{
                return null;
	        }
	        return asset.bytes;
        }
    }
}

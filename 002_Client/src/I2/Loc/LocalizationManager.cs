/*
 * Declares shared localization contracts: a lookup that turns a parameter name into its value, a
 * generic loader of assets from bundles, the data a translation request carries, and the term-type
 * and spreadsheet-update enums.
 */
using System;

using UnityEngine;
using Object = UnityEngine.Object;

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue ( string Param );
	}

	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T>(string path) where T : UnityEngine.Object;
    }

    /// <summary>
    /// AutoTranslated_All sets every bit of the byte, so a flag test against it matches both 0x01
    /// and 0x02.
    /// </summary>
    [System.Flags]
	public enum TranslationFlag : byte { AutoTranslated_Normal=0x01, AutoTranslated_Touch=0x02, AutoTranslated_All=0xFF };
    
	[System.Serializable]
	public struct TranslationRequest
	{
		public string Term;
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;

		//---[ Results ]-----------
		public string[] Results;
	}
    
    public enum eSpreadsheetUpdateMode {None, Replace, Merge, AddNewTerms };
	public enum eTermType { Text=0, Font, Texture, AudioClip, GameObject, Sprite, Material, TextMeshPFont, Object };
}

/*
 * Compile-time string constants "ElementID" and "ID"; const values are copied into each assembly
 * that uses them.
 */
namespace Shared.Battle
{
	public static class PVEActionHudElementHiglightOffConstants
	{
		public const string ELEMENT_ID = "ElementID";
		public const string ID = "ID";
	}
}

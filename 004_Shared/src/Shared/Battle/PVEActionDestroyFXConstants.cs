/*
 * Key string "ID" naming the created FX that a destroy action addresses.
 */
namespace Shared.Battle {
	public static class PVEActionDestroyFXConstants {
		public const string CREATE_FX_ID = "ID";
	}
}

/*
 * Parameter key string naming the hero for the choose-hero action.
 */
namespace Shared.Battle {
	public static class PVEActionChooseHeroConstants {
		public const string HERO_ID = "HeroID";
	}
}

/*
 * Named tuning values of the artefact design data, read with IArtefactsDescriptions.GetConstantValue.
 * The Score* values weigh artefacts when a hero's recommended artefacts are ranked: a coefficient
 * per level and a flat one for each rarity, plus a bonus for an artefact the hero's description
 * recommends. SkipIgnored is how often a recommended artefact may be shown and not taken, for
 * players owning at least SkipIgnoredThreshold artefacts.
 */
namespace Shared.CommonData
{
	public enum ArtefactConstant
	{
		ScoreLevelCommon,
		ScoreLevelRare,
		ScoreLevelEpic,
		ScoreRarityCommon,
		ScoreRarityRare,
		ScoreRarityEpic,
		ScoreRecommendedBonus,
		SkipIgnored,
		SkipIgnoredThreshold,
	}
}

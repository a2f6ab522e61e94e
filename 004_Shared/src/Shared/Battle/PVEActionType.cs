/*
 * Scenario action kinds numbered from 0 in order, so SpecialRuntimeOnlyActions is 16.
 * QuestCounterNotificator shares that value, and reordering the members renumbers them.
 */
namespace Shared.Battle {
	public enum PVEActionType {
		LogMessage,
		SetDelaySpawner,

		CastAbility,
		SetPassability,

		CreateFX,
		DestroyFX,

		EndBattle,

		ShowDialog,

		MoveCameraToPoint,
		ReturnCameraToPlayer,

		ChangeStrategy,

		ActivateTrigger,
		ActivateSpawner,

		HudElementChangeVisibility,
		HudElementHighlight,

		ChooseHero,

		SpecialRuntimeOnlyActions,
		QuestCounterNotificator = SpecialRuntimeOnlyActions
	}
}

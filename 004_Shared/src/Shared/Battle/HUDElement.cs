namespace Shared.Battle {
	public enum HUDElement {
		None = 0,
		JoystickMove,
		JoystickAbility1,
		JoystickAbility2,
		JoystickAbility3,
		JoystickSpark,
		JoystickAttack,
		SwitchHeroesWidget,
		MinimapWidget,
		ObjectivesWidget,
		SettingsExit,
		// The HUD's windows that scenarios show, hide and highlight.
		GUIIngameSettings,
		FastSelectArtifact,
		ArtifactsCollectionButton,
		ActivateArtifactButton,
		CloseArtifactButton,
	}
}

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
		SettingsExit
	}
}

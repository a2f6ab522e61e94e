/*
 * Animation keys for unit states with numbered attack, death and spell variants, and the layers
 * they play on; Idle and Movement are the defaults.
 */
namespace Visual
{
	public enum AnimationKey
	{
		Idle,
		BattleIdle,
		Run,

		Attack,
		Attack2,
		Attack3,

		Death,
		Death2,

		Stun,

		Spell,
		Spell_end,
		Spell2,
		Spell2_cycle,
		Spell2_end,
		Spell3,
		Spell3_alt,
		Spell3_end,

		Revive,
		Channeling,

		Win,
		Defeat,
		Empty,
		Passive,
		Restore,
		Stasis
	}

	public enum AnimationLayer
	{
		Movement,
		Attack,
		Spell,
		General,
	}
}

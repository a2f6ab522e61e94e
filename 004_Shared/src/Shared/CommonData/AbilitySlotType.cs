/*
 * The kinds of ability slot a unit has: the basic attack, the skills, the passive, and the
 * summoner's power; each kind numbers its slots from 0 (the slot type id). Travels in 3 bits.
 * COMMON, UNIQUE and NONE are the names the client's joystick mapping uses: COMMON stands for
 * the skill slots, UNIQUE for the summoner's power and other one-off slots.
 */
namespace Shared.CommonData
{
	public enum AbilitySlotType : byte
	{
		None = 0,
		Basic = 1,
		Skill = 2,
		Passive = 3,
		SummonersPower = 4,

		NONE = None,
		COMMON = Skill,
		UNIQUE = SummonersPower,
	}
}

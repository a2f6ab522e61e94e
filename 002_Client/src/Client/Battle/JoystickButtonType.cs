/*
 * The battle's on-screen buttons: the attack and three skill buttons (the unit's common slots 0 to
 * 3, by value), the summoner's power and the special ability (its unique slots 0 and 1). COUNT is
 * the number of buttons, NONE no button.
 */
namespace Client.Battle
{
    public enum JoystickButtonType
    {
        NONE = -1,

        ATTACK = 0,
        ABILITY_1 = 1,
        ABILITY_2 = 2,
        ABILITY_3 = 3,
        SUMMON_PW = 4,
        SPECIAL = 5,

        COUNT = 6,
    }
}

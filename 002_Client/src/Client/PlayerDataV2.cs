/*
 * The player's data of the main menu, with the data of the first generation (playerDataLegacy:
 * the account and common data) it still serves.
 */
namespace Client
{
    public class PlayerDataV2
    {
        public PlayerDataV2(IPlayerData playerDataLegacy)
        {
            this.playerDataLegacy = playerDataLegacy;
        }

        public readonly IPlayerData playerDataLegacy;
    }
}

/*
 * The hero a hero scroll's cell (LobbyCell) shows: its id and shown name.
 */
namespace Client
{
    public class HeroLobbyInfo
    {
        public short HeroID;
        public string Name;
    }
}

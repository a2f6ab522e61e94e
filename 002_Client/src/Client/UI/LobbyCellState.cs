/*
 * The state of a hero scroll's cell (LobbyCell), as the scroll's delegate (IHeroScrollDelegate)
 * updates it.
 */
namespace Client
{
    public enum LobbyCellState
    {
        None,
    }
}

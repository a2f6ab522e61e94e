/*
 * What a game search is started with (IGameSearchSubstate.StartGameSearch);
 * nothing starts a search through it, so it has no members.
 */
namespace Client.CoreLoop
{
    public class GameSearchContext
    {
    }
}

/*
 * What a game search is started with (IGameSearchSubstate.StartGameSearch); no file of the first commit holds it
 * and nothing starts a search through it yet, so it has no members.
 */
namespace Client.CoreLoop
{
    public class GameSearchContext
    {
    }
}

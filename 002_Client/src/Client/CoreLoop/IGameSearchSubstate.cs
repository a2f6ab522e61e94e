/*
 * Starts and stops game search, exposes a bindable in-search flag and group membership, and raises
 * an event when a game is found.
 */
using System;

namespace Client.CoreLoop
{
    public interface IGameSearchSubstate
    {
        BindType<bool> PlayerInGameSearch { get; }
        bool PlayerInGroup { get; }

        void StartGameSearch(GameSearchContext ctx);
        void StopGameSearch(bool shouldShowPartyScreen);
        void Reset();

        event Action GameWasFounded;
    }
}

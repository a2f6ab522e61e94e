/*
 * Receives the execution status reported back for a named cheat command.
 */
using Shared.Battle.Common.CheatResponse;

namespace Client.Battle.Untrusted
{
    internal interface ICheatResponseResultListener
    {
        void SetCheatResult(string command, CHEAT_EXECUTION_STATUS status);
    }
}

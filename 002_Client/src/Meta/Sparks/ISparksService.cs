/*
 * Contract for spark actions: upgrading, unlocking, and choosing a spark for a hero in a given
 * battle type, each reporting its outcome through optional callbacks.
 */
using System;
using Meta.Client.Network;
using Meta.MetaContext;
using MetaGame;
using Shared.Meta;

namespace Meta.Sparks
{
    public interface ISparksService : IMetaService
    {
        void UpgradeSpark(short sparkId, Action onSuccess = null, Action<Error> onFail = null);
        void UnlockSpark(short sparkId, Action onSuccess = null, Action<Error> onFail = null);
        void ChooseSparkForBattle(BattleType battleType, short heroId, short sparkId, Action<ClientMessage> onSuccess = null, Action<ClientMessage> onFail = null);
    }
}

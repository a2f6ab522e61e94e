/*
 * Client-side handle to a battle world. It exposes the world view and the unit informers, raises
 * PingReceived with a time, and forwards player requests such as hero choice, cheats, pings, chat
 * and artefact use while dead.
 */
using Shared;
using Shared.Battle;
using System;
using static Shared.Battle.Common;

namespace Client.Battle
{
    public interface IUntrustedWorldCtl
    {
        event Action<Time> PingReceived;

        IWorldView World { get; }
        IUnitInformerManager UnitsInformer { get; }

        void SelectActiveHero(int heroId);
        void PushCheat(string text);
        void PushPing(PingNotification ping);
        void PushChatMessage(ChatMessageGroup group, short id);
        void TryActivateArtefactWhileDead(ID<IEntity> unit, short id);
    }
}

/*
 * Read-only bindable values for the server time delta and for the meta and battle server info.
 */
using System;
using Shared.Battle;
using Client;

public interface IPlayerInfo
{
    IReadOnlyBindType<TimeSpan> ServerTimeDelta { get; }
    IReadOnlyBindType<ServerInfo> MetaServerInfo { get; }
    IReadOnlyBindType<ServerInfo> BattleServerInfo { get; }
}

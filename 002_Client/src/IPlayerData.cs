/*
 * The player's data as the game keeps it between the meta server's answers: who the player is
 * (the account from the auth server) and the player's common data (name, level, balances, as the
 * meta server pushes them). Each is a bound value, so screens can follow its changes.
 */
using System;
using Client.Auth;
using Client.UI;

public interface IPlayerData
{
	long PlayerID { get; }

	IReadOnlyBindType<PlayerInfo> PlayerInfo { get; }

	IReadOnlyBindType<CommonData> CommonData { get; }
}

/*
 * The player's data as the game keeps it between the meta server's answers: who the player is
 * (the account from the auth server), the player's common data (name, level, balances, as the
 * meta server pushes them) and the state of the artefact research. Each is a bound value, so
 * screens and services can follow its changes.
 */
using System;
using Client.Auth;
using Client.UI;
using Shared.Protocol.PlayerContext;

public interface IPlayerData
{
	long PlayerID { get; }

	IReadOnlyBindType<PlayerInfo> PlayerInfo { get; }

	IReadOnlyBindType<CommonData> CommonData { get; }

	IReadOnlyBindType<IArtefactResearch> ArtefactResearch { get; }
}

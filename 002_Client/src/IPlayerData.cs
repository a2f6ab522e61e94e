/*
 * The player's data the client keeps, each part a value that tells its listeners when the server
 * changes it: the account (PlayerInfo), the common data (name, level, balance) and the state of the
 * artefact research. The first Facebook connect request shown is remembered.
 */
using Shared.Protocol.PlayerContext;

public interface IPlayerData
{
	long PlayerID { get; }
	IReadOnlyBindType<Client.Auth.PlayerInfo> PlayerInfo { get; }
	IReadOnlyBindType<Client.CoreLoop.CommonData> CommonData { get; }
	IReadOnlyBindType<IArtefactResearch> ArtefactResearch { get; }

	void HandleFirstFBRequestShow();
}

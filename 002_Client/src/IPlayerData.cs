/*
 * The player's data as the game's services read it. Only the members the built services name are
 * here: the state of the artefact research.
 */
using Shared.Protocol.PlayerContext;

public interface IPlayerData
{
    IReadOnlyBindType<IArtefactResearch> ArtefactResearch { get; }
}

/*
 * The design data of the summoner's powers a player can take into battle. The battle model only
 * passes it on to the world's readers.
 */
namespace Shared.CommonData
{
	public interface ISummonersPowerDescriptions
	{
	}
}

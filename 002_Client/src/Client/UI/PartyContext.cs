/*
 * Screen context that carries party membership, competition type and battle script type.
 */
using Shared.Battle;
using Shared.Meta;

namespace Client.UI
{
	public class PartyContext : MainMenuScreenContext
	{
        public bool IsPlayerInParty;
        public BattleCompetitionType CompetitionType;
        public BattleScriptType BattleScriptType;
	}
}

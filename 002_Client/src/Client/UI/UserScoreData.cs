/*
 * One player's entry in a battle scoreboard: identity, kills, deaths and assists, level,
 * artefacts, items and runes, plus flags for the player's own hero, team side, slot size and MVP.
 */
using UnityEngine;
using Shared.CommonData;

namespace Client.UI
{
    public struct UserScoreData
    {
        public Sprite Avatar;
        public string Name;
        public long PlayerId;
        public AccountType AccType;

        public int KillCount;
        public int DeathCount;
        public int AssistCount;

        public int PlayerLevel;

        public BattleResultArtefactInfo[] Artefacts;
        public IBattleItemData[] BattleItems;

        public RuneItemData[] Runes;
        public RuneItemData SpecialAbility;

        public bool IsPlayerHero;
        public bool IsLeftTeam;
        public bool IsBigSlot;
		public bool IsMVP;

        /// <summary>
        /// Both scores are nullable, so null means no score rather than zero.
        /// </summary>
        public float? BattleScore;
        public float? BattleScorePercented;
    }
}

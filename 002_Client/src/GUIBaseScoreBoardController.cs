/*
 * Shared controller for the battle scoreboard windows. It assigns each hero in a statistics
 * summary to a board on the left side (team 1) or the right side (team 2). It keeps those boards,
 * the team scores and levels and a match clock up to date. The first summary applied while the
 * window is shown sets up the boards, once; later summaries redraw only values that differ from
 * cached ones. Setting Summary or ControlledUnitID while hidden is deferred to OnWindowWillShow,
 * which also starts a repeating clock update that OnWindowWillHide stops. World must be set before
 * a summary is shown, since every unit lookup goes through it.
 */
using System;
using System.Collections.Generic;
using UISystem;
using Constants = UISystem.Constants;
using static Shared.Battle.Common;
using Shared;
using Client.Utils;
using Client;
using Shared.CommonData;
using UnityEngine;

public class GUIBaseScoreBoardController : BaseWindowController
{
	/// <summary>
	/// Board slots per team side; DisableRedundantBoards hides the slots from the team's player
	/// count up to this limit.
	/// </summary>
	const int MAX_PLAYERS_IN_TEAM = 3;

    Shared.Battle.IWorldView _world;
    Shared.ID<Shared.Battle.IEntity> _controlledUnitID;
    /// <summary>
    /// Set when ControlledUnitID changes while the window is hidden, so that OnWindowWillShow runs
    /// the deferred RefreshHeroesView once and then clears the flag.
    /// </summary>
    bool _playerHeroWasChanched;

    public Shared.Battle.Common.StatisticsSummary _summary;
    protected bool _isWindowShow;

    /// <summary>
    /// Maps a unit id to the board drawn for it and is filled once by InitBoard. _cachedTeamStats
    /// holds a clone of each hero's last drawn stats, so RefreshSummary can skip boards that have
    /// not changed.
    /// </summary>
    protected Dictionary<Shared.ID<Shared.Battle.IEntity>, UIUserScoreControlView> _boards = new Dictionary<Shared.ID<Shared.Battle.IEntity>, UIUserScoreControlView>();
    protected Dictionary<Shared.ID<Shared.Battle.IEntity>, SummaryHeroStatisticsInfo> _cachedTeamStats = new Dictionary<Shared.ID<Shared.Battle.IEntity>, SummaryHeroStatisticsInfo>();
    bool _isInited;
    GUIBaseScoreBoardView _scoreBoardView;
    private int _battleTime;
    /// <summary>
    /// The last drawn team frags and levels. They start at -1, which never equals a real count, so
    /// the first RefreshSummary always writes these labels.
    /// </summary>
    private int _leftFrag = -1, _rightFrag = -1;
    private int _leftLevel = -1, _rightLevel = -1;
    private int _blueRoshan = -1, _redRoshan = -1;
    private bool _gameWithBots;

    /// <summary>
    /// The current best player of each side, kept between refreshes because GetBestPlayerFromTeam
    /// falls back to it when no hero on that side has a frag.
    /// </summary>
    private Shared.ID<Shared.Battle.IEntity> _bestRightPlayer;
    private Shared.ID<Shared.Battle.IEntity> _bestLeftPlayer;

    public Shared.Battle.IWorldView World { get { return _world; } set{ _world = value; } }
    public Shared.Battle.PlayerDataSet PlayerHeroSet { private get; set; }

    public Shared.ID<Shared.Battle.IEntity> ControlledUnitID {
        get
        {
            return _controlledUnitID;
        }
        set
        {
            _controlledUnitID = value;
            // While the window is shown, names and colours are redrawn at once; otherwise the flag
            // defers the redraw to OnWindowWillShow.
            if (_isWindowShow) {
                RefreshHeroesView();
            } else {
                _playerHeroWasChanched = true;
            }
        }
    }

    public Shared.Battle.Common.StatisticsSummary Summary {
        get { return _summary; }
        set { 
            _summary = value;
            
            if (_isWindowShow) {

                // Boards are assigned only once; a later summary reuses that mapping and only
                // refreshes the values.
                if (!_isInited) {
                    InitBoard(_summary);
                }
                RefreshSummary(value);
            }
        }
    }

	GUIBaseScoreBoardView ScoreBoardView
	{
        get
        {
            if (_scoreBoardView == null)
            {
                _scoreBoardView = View as GUIBaseScoreBoardView;
            }
            return _scoreBoardView;
        }
	}

    public GUIBaseScoreBoardController(UISystem.UIData data, Constants.WindowType type, bool gameWithBots) : base(data, type)
	{
        _gameWithBots = gameWithBots;
    }

    public override void OnWindowWillShow()
    {
        _isWindowShow = true;
		if(_summary != null)
		{
			if (!_isInited)
			{
				InitBoard(_summary);
			}
            RefreshSummary(_summary);
		}	
        if (_playerHeroWasChanched ) {
            RefreshHeroesView();
            _playerHeroWasChanched = false;
        }
        // Starts updateTime with an interval of 1.0; OnWindowWillHide removes it, so the clock
        // only runs while the window is shown.
        Client.Core.Director.Instance.Scheduler.ScheduleUpdate (updateTime, 1.0f);
    }

    public override void OnWindowWillHide()
    {
        _isWindowShow = false;
        // Unscheduling is skipped when no Director exists.
        if (Client.Core.Director.Exists) {
            Client.Core.Director.Instance.Scheduler.Unschedule (updateTime, false);
        }
    }

    void InitBoard(Shared.Battle.Common.StatisticsSummary summary)
	{
		if(summary != null)
		{
			// Marked before the loop, so a non-null summary initialises the boards only once.
			_isInited = true;
			int blueTeamPlayerIndex = 0;
			int redTeamPlayerIndex = 0;
			// Boards are filled per side in enumeration order: the first team-2 hero takes right
			// board 0, the next one right board 1. Each hero must be unique and in team 1 or 2,
			// and no side may exceed its board array, because the Add and the lookups below depend
			// on it.
			foreach(SummaryHeroStatisticsInfo playerStat in summary.EnumHeroesSummary())
			{
				// A clone is cached rather than the summary's own object; RefreshSummary compares
				// against this clone and copies into it.
				_cachedTeamStats.Add(playerStat.UnitId, playerStat.Clone());
                if (playerStat.Role.TeamId == 2) {
                    _boards.Add(playerStat.UnitId, ScoreBoardView.RightTeamBoards[blueTeamPlayerIndex]);
                    blueTeamPlayerIndex++;
                }
                if (playerStat.Role.TeamId == 1) {
                    _boards.Add(playerStat.UnitId, ScoreBoardView.LeftTeamBoards[redTeamPlayerIndex]);
                    redTeamPlayerIndex++;
                }
                InitUnitBoardView(_boards[playerStat.UnitId], playerStat);
                UpdateUnitScore(_boards[playerStat.UnitId], playerStat);
			}

            // Example: with two team-2 heroes and three slots, right board 2 is hidden.
            DisableRedundantBoards(ScoreBoardView.RightTeamBoards, blueTeamPlayerIndex, MAX_PLAYERS_IN_TEAM);
            DisableRedundantBoards(ScoreBoardView.LeftTeamBoards, redTeamPlayerIndex, MAX_PLAYERS_IN_TEAM);
		}
		else
            Log.d("PVE");
	}

    void DisableRedundantBoards(UIUserScoreControlView[] boards, int players, int maxPlayers) {
        // Hides the slots from index players up to maxPlayers - 1; slots that are already inactive
        // are left alone.
        if (players < maxPlayers) {
            for (int i = players; i < maxPlayers; i++) {
                if (boards[i].gameObject.activeSelf) {
                    boards[i].gameObject.SetActive(false);
                }
            }
        }
    }

	void RefreshSummary(StatisticsSummary summary)
	{
		if(summary != null) {
			SummaryTeamStatisticsInfo sumLeftTeam = summary.GetSummaryTeam(1);
			SummaryTeamStatisticsInfo sumRightTeam = summary.GetSummaryTeam(2);
            bool hasBestPlayerOnScoreboard = false;

            // The controlled unit's team decides the colouring. If it is team 1, the left side
            // gets the blue colours, otherwise the right side does, so the player's own team is
            // always blue. When no controlled unit is found, the colours stay as they were.
            Shared.Battle.IUnit controlledUnit = World.FindUnit(ControlledUnitID);
            if (controlledUnit != null) {
                if (controlledUnit.Role.TeamId == 1) {
                    ScoreBoardView.SetScoreLabelColors(ScoreBoardView.BlueTeamScoreColor, ScoreBoardView.RedTeamScoreColor);
                    ScoreBoardView.LblLeftTeamLevel.color = ScoreBoardView.BlueTeamLevelColor;
                    ScoreBoardView.LblRightTeamLevel.color = ScoreBoardView.RedTeamLevelColor;
                    ScoreBoardView.LblLeftTeam.color = ScoreBoardView.BlueTeamLabelColor;
                    ScoreBoardView.LblRightTeam.color = ScoreBoardView.RedTeamLabelColor;
                }
                else {
                    ScoreBoardView.SetScoreLabelColors(ScoreBoardView.RedTeamScoreColor, ScoreBoardView.BlueTeamScoreColor);
                    ScoreBoardView.LblLeftTeamLevel.color = ScoreBoardView.RedTeamLevelColor;
                    ScoreBoardView.LblRightTeamLevel.color = ScoreBoardView.BlueTeamLevelColor;
                    ScoreBoardView.LblLeftTeam.color = ScoreBoardView.RedTeamLabelColor;
                    ScoreBoardView.LblRightTeam.color = ScoreBoardView.BlueTeamLabelColor;
                }
            }

			// Only changed values are redrawn. A change in either team's frags also marks the best
			// players for recomputation below.
			if (_leftFrag != sumLeftTeam.FragsHero) { 
                ScoreBoardView.SetLeftTeamScore(sumLeftTeam.FragsHero.ToString()); 
				_leftFrag = sumLeftTeam.FragsHero;
                hasBestPlayerOnScoreboard = true;
			}
			if (_rightFrag != sumRightTeam.FragsHero) { 
                ScoreBoardView.SetRightTeamScore(sumRightTeam.FragsHero.ToString());
				_rightFrag = sumRightTeam.FragsHero;
                hasBestPlayerOnScoreboard = true;
			}
            if (_leftLevel != sumLeftTeam.Level) {
                ScoreBoardView.LblLeftTeamLevel.SetText( String.Format(I2.Loc.ScriptLocalization.Get("battle/scoreboard/level_format"), sumLeftTeam.Level));
                _leftLevel = sumLeftTeam.Level;
            }
            if (_rightLevel != sumRightTeam.Level) {
                ScoreBoardView.LblRightTeamLevel.SetText( String.Format(I2.Loc.ScriptLocalization.Get("battle/scoreboard/level_format"), sumRightTeam.Level));
                _rightLevel = sumRightTeam.Level;
            }

            // Every hero in the summary must already be cached by InitBoard, or the indexer
            // throws. A board is redrawn only when one of the counters compared in
            // IsDifferentPlayerStat changed, and the cached clone is then updated in place.
            foreach (SummaryHeroStatisticsInfo playerStat in summary.EnumHeroesSummary())
			{
				if(IsDifferentPlayerStat(_cachedTeamStats[playerStat.UnitId], playerStat))
				{					
					playerStat.CopyTo(_cachedTeamStats[playerStat.UnitId]);
					UpdateUnitScore(_boards[playerStat.UnitId], playerStat);
				}
			}

			if(hasBestPlayerOnScoreboard)
			{
                // Each call gets a fresh enumerator because GetBestPlayerFromTeam consumes the one
                // it receives through MoveNext.
                _bestRightPlayer = GetBestPlayerFromTeam(summary.EnumHeroesSummary().GetEnumerator(), 2, _bestRightPlayer);
                _bestLeftPlayer = GetBestPlayerFromTeam(summary.EnumHeroesSummary().GetEnumerator(), 1, _bestLeftPlayer);

				// Every board is updated, so a previous best player loses the marker.
				foreach(KeyValuePair<Shared.ID<Shared.Battle.IEntity>, UIUserScoreControlView> board in _boards)
				{
                    bool isBestPlayer = board.Key == _bestLeftPlayer || board.Key == _bestRightPlayer;
                    board.Value.SetAsBestPlayer(isBestPlayer);
				}
			}
		}
		else
            Log.d("PVE");
	}

	/// <summary>
	/// Scans for the hero in teamId with the most hero frags. The comparison is strict and starts
	/// at 0, so a hero needs at least one frag and ties go to the first one seen: with frags 2, 3
	/// and 3 the second hero wins. If no hero of the team has a frag, prevBestPlayer is returned.
	/// </summary>
	Shared.ID<Shared.Battle.IEntity> GetBestPlayerFromTeam(IEnumerator<SummaryHeroStatisticsInfo> summaryHeroStatistic, int teamId, Shared.ID<Shared.Battle.IEntity> prevBestPlayer)
	{
		Shared.ID<Shared.Battle.IEntity> result = Shared.ID<Shared.Battle.IEntity>.Invalid;
		int frags = 0;
		while (summaryHeroStatistic.MoveNext ())
		{
			if (summaryHeroStatistic.Current.Role.TeamId == teamId)
			{
				if (summaryHeroStatistic.Current.FragsHero > frags)
				{
					frags = summaryHeroStatistic.Current.FragsHero;
					result = summaryHeroStatistic.Current.UnitId;
				}
			}
		}
		if(result == Shared.ID<Shared.Battle.IEntity>.Invalid)
		{
			result = prevBestPlayer;
		}
		return result;
	}

	/// <summary>
	/// Compares only the six counters that UpdateUnitScore draws; a difference elsewhere does not
	/// trigger a redraw.
	/// </summary>
	bool IsDifferentPlayerStat(SummaryHeroStatisticsInfo oldPlayerStat, SummaryHeroStatisticsInfo newPlayerStat)
	{
		return oldPlayerStat.FragsHero != newPlayerStat.FragsHero || oldPlayerStat.FragsAssistHero != newPlayerStat.FragsAssistHero
            || oldPlayerStat.KilledByBuilding != newPlayerStat.KilledByBuilding || oldPlayerStat.KilledByCreep != newPlayerStat.KilledByCreep
            || oldPlayerStat.KilledByNeutral != newPlayerStat.KilledByNeutral || oldPlayerStat.KilledByHero != newPlayerStat.KilledByHero;
	}

    void UpdateUnitScore(UIUserScoreControlView userScoreView, SummaryHeroStatisticsInfo playerStat)
	{
        // Deaths are the sum of the four killed-by counters: 1 by a building, 0 by creeps, 2 by
        // heroes and 0 by neutrals shows 3.
        int deathsCount = playerStat.KilledByBuilding + playerStat.KilledByCreep + playerStat.KilledByHero + playerStat.KilledByNeutral;
        userScoreView.SetupDeaths(deathsCount.ToString());
		userScoreView.SetupKills(playerStat.FragsHero.ToString());
        userScoreView.SetupAssists(playerStat.FragsAssistHero.ToString());
	}

    /// <summary>
    /// Sets the board's hero icon and its rune row from the unit's description; an invalid unit id
    /// leaves the board untouched.
    /// </summary>
    void InitUnitBoardView(UIUserScoreControlView userScoreView, SummaryHeroStatisticsInfo playerStat)
	{
        Sprite unitIcon = null;
        if (playerStat.UnitId != Shared.ID<Shared.Battle.IEntity>.Invalid)
        {
            Shared.Battle.IUnit unit = World.FindUnit(playerStat.UnitId);
            Shared.CommonData.UnitDescription desc;
            World.Descriptions.UnitDescriptions.TryGetValue(unit.DescriptionId, out desc);
            unitIcon = ResourceSystem.Instance.LoadAsset<Sprite>(desc.GetSkinData(UnitSkinDataKind.Icon, 0));
            userScoreView.SetupIcon (unitIcon);

            userScoreView.DisableRunes();
            // Runes are packed: appendedRunesCount counts only enabled runes, so with runes 0 and
            // 2 enabled they land in positions 0 and 1.
            int appendedRunesCount = 0;
            for (int i = 0; i < desc.UnitRunes.Runes.Count; i++)
            {
                if (unit.ActiveRunes.IsRuneEnabled(i))
                {
                    Shared.Color32 cl = desc.UnitRunes.Runes[i].RuneColor;
                    // Converts the 0–255 channels to Unity's 0–1 floats: 255 becomes 1.0 and 51
                    // becomes 0.2.
                    var runeColor = new Color((float)cl.R / 255.0f, (float)cl.G / 255.0f, (float)cl.B / 255.0f, (float)cl.A / 255.0f);
                    int key = desc.UnitRunes.Runes[i].Level;
                    int runeIndex = desc.UnitRunes.Runes[i].OrderInLevel;
                    userScoreView.AddRune(desc.GetRuneIcon50(key, runeIndex), runeColor, appendedRunesCount);
                    appendedRunesCount++;
                }
            }
        }
    }

	/// <summary>
	/// Redraws each hero's board colour, name colour, bot icon, name and controlled marker for the
	/// current ControlledUnitID. A missing description or a null board stops the loop, and the
	/// heroes after it are left as they were.
	/// </summary>
	void RefreshHeroesView() {
        if (Summary == null) {
            return;
        }
        foreach (SummaryHeroStatisticsInfo playerStat in Summary.EnumHeroesSummary()) {
            short id = World.FindUnit(playerStat.UnitId).DescriptionId;
            Shared.CommonData.UnitDescription desc;
            World.Descriptions.UnitDescriptions.TryGetValue(id, out desc);

            if (desc == null) {
                Log.e("cant find description Description");
                return;
            }
            UIUserScoreControlView userScoreView = _boards[playerStat.UnitId];
            if (userScoreView == null) {
                Log.e("Board is null");
                return;
            }

            // In a bot game every hero except the controlled one counts as a bot.
            var isBot = _gameWithBots && playerStat.UnitId != ControlledUnitID;
            userScoreView.UpdateColor(GetPlayerColor(playerStat.UnitId, ControlledUnitID));
            userScoreView.UpdatePlayerNameColor(GetPlayerNameColor(playerStat.UnitId, ControlledUnitID));
            userScoreView.ActivateBotIcon(isBot);

            string unitName = string.Empty;
            // In a bot game heroes are named from their description, with bots wrapped in the
            // localized bot_name_format. Otherwise the name comes from the player data for the
            // hero's role, and stays empty if there is none.
            if (_gameWithBots) {
                if (isBot) {
                    unitName = String.Format(I2.Loc.ScriptLocalization.Get("battle/scoreboard/bot_name_format"), desc.DisplayName);
                } else {
                    unitName = desc.DisplayName;
                }
            } else {
                Shared.Battle.PlayerData playerData = PlayerHeroSet.GetPlayerRoleHeroes(playerStat.Role);
                if (playerData != null) {
                    unitName = playerData.Name;
                }
            }
            userScoreView.SetupName(unitName);
            
            userScoreView.SetAsControlledPlayer(playerStat.UnitId == ControlledUnitID);
        }
    }

    /// <summary>
    /// Name colour: the controlled hero gets PlayerNameColor, its teammates the blue colour and
    /// opponents the red one.
    /// </summary>
    Color GetPlayerNameColor(Shared.ID<Shared.Battle.IEntity> unitId, Shared.ID<Shared.Battle.IEntity> controlledUnitID) {
        Color color = Color.white;
        Shared.Battle.IUnit controlledUnit = World.FindUnit(controlledUnitID);
        Shared.Battle.IUnit unit = World.FindUnit(unitId);
        if (unit.Id == controlledUnit.Id) {
            color = ScoreBoardView.PlayerNameColor;
        }
        else if (unit.Role.TeamId == controlledUnit.Role.TeamId){
            color = ScoreBoardView.BluePlayerColor;
        }
        else {
            color = ScoreBoardView.RedPlayerColor;
        }

        return color;
    }

    /// <summary>
    /// Board colour, using the same three-way split into the own hero, teammates and opponents.
    /// </summary>
    Color GetPlayerColor(Shared.ID<Shared.Battle.IEntity> unitId, Shared.ID<Shared.Battle.IEntity> controlledUnitID) {
        Color color = Color.white;
        Shared.Battle.IUnit controlledUnit = World.FindUnit(controlledUnitID);
        Shared.Battle.IUnit unit = World.FindUnit(unitId);
        if (unit.Id == controlledUnit.Id)
        {
            color = ScoreBoardView.MyBlueTeamColor;
        }
        else if (unit.Role.TeamId == controlledUnit.Role.TeamId)
        {
            color = ScoreBoardView.BlueTeamColor;
        }
        else
        {
            color = ScoreBoardView.RedTeamColor;
        }

        return color;
    }

    /// <summary>
    /// Redraws the clock only when the whole-second value changes, as minutes and seconds with two
    /// digits each. Minutes are not wrapped into hours, so 125 shows 02:05 and 3700 shows 61:40.
    /// </summary>
    void updateTime(){
	    if (_world != null) {
		    int serverSeconds = ( int )_world.ServerTime.Seconds;
		    if (_battleTime != serverSeconds) {
			    int seconds = serverSeconds % 60;
			    int minutes = serverSeconds / 60;
                ScoreBoardView.SetMatchTime(string.Format("{0:D2}:{1:D2}", minutes, seconds));
			    _battleTime = serverSeconds;
		    }
	    }
    }
}

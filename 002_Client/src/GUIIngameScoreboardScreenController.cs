/*
 * In-battle scoreboard window built on the base scoreboard. It adds a close button and tracks
 * which heroes are dead, showing a respawn countdown on their boards. RefreshUnitClassType updates
 * the dead list even while the window is hidden. On show, every board's dead state is resynced
 * from that list, and an update at an interval of 0.5 refreshes the countdowns until the window
 * hides.
 */
using UnityEngine;
using UISystem;
using Constants = UISystem.Constants;
using static Shared.Battle.Common;
using Shared;
using Client;
using System.Collections.Generic;

public class GUIIngameScoreboardScreenController : GUIBaseScoreBoardController
{
	GUIIngameScoreboardScreenView _ingameScoreboardScreenView;
    List<Shared.ID<Shared.Battle.IEntity>> _deadHero = new List<Shared.ID<Shared.Battle.IEntity>>();

    public GUIIngameScoreboardScreenController (Constants.WindowType type, bool gameWithBots) : base (null, type, gameWithBots) {
    }

    public override string GetPathToView() 
	{
		return "Assets/_DATA/GUI/windows/4_4_ingamestats_screen/GUI_4_4_scoreboard.prefab";
	}

	GUIIngameScoreboardScreenView IngameScoreboardScreenView {
        get {
            if (_ingameScoreboardScreenView == null) {
                _ingameScoreboardScreenView = View as GUIIngameScoreboardScreenView;
            }
            return _ingameScoreboardScreenView;
        }
    }

    /// <summary>
    /// The close handler is attached after base.ShowWindow and removed in HideWindow, so each show
    /// adds one subscription and each hide removes it.
    /// </summary>
    public override void ShowWindow(int priority)
	{
		base.ShowWindow(priority);
		IngameScoreboardScreenView.BtnRelease.Command.Clicked += OnClickBtnReturn;
	}

    public override void HideWindow()
	{       
		base.HideWindow();
		IngameScoreboardScreenView.BtnRelease.Command.Clicked -= OnClickBtnReturn;
	}

	void OnClickBtnReturn(View button)
	{
        HideWindow();
	}

    /// <summary>
    /// A class matching the life-status mask marks the hero dead, once; a later Hero class marks it
    /// alive again. The list changes even for ids that have no board, so OnWindowWillShow can apply
    /// the state later.
    /// </summary>
    public void RefreshUnitClassType(Shared.ID<Shared.Battle.IEntity> id, Shared.Battle.UnitClassValue classType) {
        if (classType.Matches(Shared.Battle.UnitClassMask.UnitLifeStatus, true))
        {
            if (!_deadHero.Contains(id)) {
                _deadHero.Add(id);
                UIUserScoreControlView userView;
                if (_boards.TryGetValue(id, out userView)) {
                    userView.SetUserDead( true);
                    UpdateRespawnTime(id);
                }
            }
        }
        else if (classType.Value == Shared.Battle.UnitClassType.Hero) {
            if (_deadHero.Contains(id)) {
                _deadHero.Remove(id);
                UIUserScoreControlView userView;
                if (_boards.TryGetValue(id, out userView)) {
                    _boards[id].SetUserDead(false);
                }
            }
        }
    }

    public override void OnWindowWillShow()
    {
        // Death colours are applied before base.OnWindowWillShow draws the boards.
        IngameScoreboardScreenView.UpdateDeathColor();
        base.OnWindowWillShow();

        Client.Core.Director.Instance.Scheduler.ScheduleUpdate(Update, 0.5f);
        foreach (KeyValuePair<Shared.ID<Shared.Battle.IEntity>, UIUserScoreControlView> pair in _boards) {
            var isDead = _deadHero.Contains(pair.Key);
            pair.Value.SetUserDead(isDead);
            if (isDead) {
                UpdateRespawnTime(pair.Key);
            }
        }
    }

	public override void OnWindowWillHide()
	{
        base.OnWindowWillHide();
        if (Client.Core.Director.Exists)
            Client.Core.Director.Instance.Scheduler.Unschedule(Update, false);
	}

    void Update() {
        if (_deadHero.Count > 0) {
            for (int i = 0; i < _deadHero.Count; i++) {
                UpdateRespawnTime(_deadHero[i]);
            }
        }
    }

    /// <summary>
    /// The remaining time is the respawn time minus World.TickEnd in seconds, rounded up, so 4.2
    /// seconds left shows 5. Nothing is drawn while World is null.
    /// </summary>
    void UpdateRespawnTime(Shared.ID<Shared.Battle.IEntity> id) {
        Shared.Time respawnTime = new Shared.Time();
        if (World != null) {
            World.RespawnTimes.RespawnTimeForUnit(id, out respawnTime);
            UIUserScoreControlView userView;
            if (_boards.TryGetValue(id, out userView)) {
                userView.SetRevieveTime(UnityEngine.Mathf.CeilToInt((float)(respawnTime - World.TickEnd).Seconds));
            }
        }
    }
}

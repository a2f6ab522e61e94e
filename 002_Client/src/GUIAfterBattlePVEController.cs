/*
 * Controls the after-battle PVE window. It gets the battle time, the quest results and the win
 * flag at construction and pushes them into the view when the window is shown. The window's View
 * is cast lazily to either view type. ShowWindow fills quest lines only for the victory view, then
 * sets the result and time and plays the show animation. Continue clicks from the view reach
 * ContinueClicked until HideWindow removes the subscription.
 */
using System;
using System.Collections.Generic;

using Shared.Battle.Trusted.PVEBattleScriptEvents;

using UISystem;
using UnityEngine;
using Shared.Battle.Trusted;
using I2.Loc;

public class GUIAfterBattlePVEController : BaseWindowController
{
    private GUIVictoryPVEView mVictoryPveView;
    /// <summary>
    /// The cast result is cached; while it is null, because View is not this type, the cast is
    /// retried on every access.
    /// </summary>
    private GUIVictoryPVEView VictoryPveView
    {
        get
        {
            if (mVictoryPveView == null)
            {
                mVictoryPveView = View as GUIVictoryPVEView;
            }
            return mVictoryPveView;
        }
    }

    private GUIAfterBattlePVEView mAfterBattlePVEView;
    private GUIAfterBattlePVEView AfterBattlePVEView
    {
        get
        {
            if (mAfterBattlePVEView == null)
            {
                mAfterBattlePVEView = View as GUIAfterBattlePVEView;
            }
            return mAfterBattlePVEView;
        }
    }

    /// <summary>
    /// An empty delegate by default, so OnClickedContinue can invoke it without a null check.
    /// </summary>
    public Action ContinueClicked = () => { };

    private List<QuestInfo> _quests;
    private int _time;
    private bool _isWin;

    public GUIAfterBattlePVEController(int time, List<QuestInfo> quests, Constants.WindowType type, bool isWin)
		: base(null, type)
    {
        _quests = quests;
        _time = time;
        _isWin = isWin;
    }

    public override void ShowWindow(int priority)
    {
        base.ShowWindow(priority);

        if (AfterBattlePVEView != null)
        {
            AfterBattlePVEView.ContinueClicked += OnClickedContinue;
        }

        if (VictoryPveView != null)
        {
			if (_quests != null && _quests.Count > 0)
			{
				for (int i = 0; i < _quests.Count; i++)
				{
					QuestInfo info = _quests[i];
					string progress = string.Empty;
					// A quest line reads "label: current/max" unless both numbers are zero; e.g. 2
					// of 5 gives "...: 2/5", while 0 and 0 give only the label.
					if (info.MaxValue != 0 || info.CurrValue != 0)
					{
						progress = string.Format("{0}: {1}/{2}", ScriptLocalization.Get(info.ProgressInfo), info.CurrValue, info.MaxValue);
					}
					else
					{
						progress = ScriptLocalization.Get(info.ProgressInfo);
					}

					// The last argument is true only for quests in the Raised state.
					VictoryPveView.AddQuestResult(progress, info.Stars, info.State == PVEQuestState.Raised);
				}
			}
			else
			{
				// With no quests, or a null list, the whole quest section is hidden.
				VictoryPveView.HideQuestResult();
			}
        }

        AfterBattlePVEView.WinLose.SetResult(_isWin);
        AfterBattlePVEView.SetTime(_time);

        AfterBattlePVEView.PlayShowAnimation();
    }

    public override void HideWindow()
    {
        base.HideWindow();

        if (AfterBattlePVEView != null)
        {
            AfterBattlePVEView.ContinueClicked -= OnClickedContinue;
        }
    }

    private void OnClickedContinue()
    {
        ContinueClicked();
    }
}

/*
 * The view for the after-battle PVE screen. It exposes its continue button as ContinueClicked,
 * shows the battle time and plays an optional show animation. The button handler is attached in
 * Show and detached in Hide, so it is only live while the view is shown.
 */
using System;
using UISystem;
using UnityEngine;

public class GUIAfterBattlePVEView : View
{
    [SerializeField]
    private UIButtonView _continueButton;

    [SerializeField]
    private TMPro.TextMeshProUGUI TimeLabel;

    [SerializeField]
    protected UnityEngine.Animation animation;

    public Client.WinLose WinLose;

    public Action ContinueClicked = () => { };

    public override void Show(int priority)
    {
        _continueButton.Command.Clicked += OnContinueClicked;
        base.Show(priority);
    }

    public override void Hide()
    {
        _continueButton.Command.Clicked -= OnContinueClicked;
        base.Hide();
    }

    private void OnContinueClicked(View button)
    {
        ContinueClicked();
    }

    /// <summary>
    /// Minutes are not wrapped into hours: 125 seconds gives "02:05" and 3725 gives "62:05".
    /// </summary>
    public void SetTime(int totalSeconds)
    {
        int seconds = totalSeconds % 60;
        int minutes = totalSeconds / 60;
        TimeLabel.SetText(string.Format("{0:D2}:{1:D2}", minutes, seconds));
    }

    public void PlayShowAnimation()
    {
        if (animation != null)
            animation.Play();
    }
}

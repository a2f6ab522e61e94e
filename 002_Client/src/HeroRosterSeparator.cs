/*
 * Separator cell for a scroll list. SetupSeparator sets its label text and paints both lines, the
 * label and the highlight with the owned or not-owned color. UpdateLabelTimer forwards a timer
 * refresh to the label view.
 */
using Client.UI;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class HeroRosterSeparator : UIScrollViewCell
{
  [SerializeField] GUIQuestStatusLabelView _lblSeparator;
  [SerializeField] Image  _imgSeparatorHighlight;
  [SerializeField] Image _imgTopSeparator;
  [SerializeField] Image  _imgBottomSeparator;

  [SerializeField] Color _clrOwnedSeparator;
  [SerializeField] Color _clrNotOwnedSeparator;

  public void SetupSeparator(string label, bool isOwned)
  {
    // Both branches set the highlight color, so a reused cell shows the color of its current state.
    _lblSeparator.UpdateStatus(label, true);
    if (isOwned)
    {
      _imgTopSeparator.color = _clrOwnedSeparator;
      _imgBottomSeparator.color = _clrOwnedSeparator;
      _lblSeparator.Color = _clrOwnedSeparator;
      _imgSeparatorHighlight.color = _clrOwnedSeparator;
    }
    else
    {
      _imgTopSeparator.color = _clrNotOwnedSeparator;
      _imgBottomSeparator.color = _clrNotOwnedSeparator;
      _lblSeparator.Color = _clrNotOwnedSeparator;
      _imgSeparatorHighlight.color = _clrNotOwnedSeparator;
    }
  }

  /// <summary>
  /// The separator holds no timer state of its own; the caller decides when to refresh.
  /// </summary>
  public void UpdateLabelTimer()
  {
    _lblSeparator.UpdateTimer();
  }
  
}

using Client.UI;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Divider cell in the hero roster list, colored by whether the heroes below it are owned.
/// </summary>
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
    // The not-owned branch leaves the highlight color untouched, so the last owned color stays on
    // it.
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
    }
  }

  public void UpdateLabelTimer()
  {
    _lblSeparator.UpdateTimer();
  }
  
}

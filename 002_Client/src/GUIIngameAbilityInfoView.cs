/*
 * Panel that shows in-game abilities in fixed slots of icon, title and description. SetupInfo
 * fills slots from the given array and hides the rest. Its hide button only raises
 * OnHideButtonClick while the view is shown.
 */
using System;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

public class GUIIngameAbilityInfoView : View {
  /// <summary>
  /// Hide button
  /// </summary>
  [SerializeField]
  private UIButtonView _btnHide;

  /// <summary>
  /// Icons of abilities
  /// </summary>
  [SerializeField]
  [Header("Abilities")]
  private Image[] _imgAbilityIcons;

  /// <summary>
  /// Labels showing names of abilities
  /// </summary>
  [SerializeField]
  private TMPro.TextMeshProUGUI[] _lblTitles;

  /// <summary>
  /// Labels showing descriptions of abilities
  /// </summary>
  [SerializeField]
  private TMPro.TextMeshProUGUI[] _lblDescriptions;

  #region Delegate
  /// <summary>
  /// Starts as an empty delegate so the hide handler can invoke it with no listener attached.
  /// </summary>
  public Action OnHideButtonClick = delegate {};
  #endregion

  public override void Show(int priority) {
    base.Show(priority);
    _btnHide.Command.Clicked += HandleBtnHideClick;
  }

  public override void Hide() {
    base.Hide();
    _btnHide.Command.Clicked -= HandleBtnHideClick;
  }

  /// <summary>
  /// info.Length must not exceed the length of any of the three slot arrays, or the first loop
  /// indexes past an end. With 4 icon slots and 3 abilities, slots 0 to 2 are filled and shown and
  /// slot 3 is hidden.
  /// </summary>
  public void SetupInfo(IngameAbilityInfo[] info) {
    IngameAbilityInfo abilityInfo;
    int abilityCount = info.Length;
    for (int i = 0, size = abilityCount; i < size; i++) {
      abilityInfo = info[i];

      // Update ability icon
      _imgAbilityIcons[i].sprite = abilityInfo.icon;
      _imgAbilityIcons[i].gameObject.SetActive(true);

      // Update ability description
      _lblDescriptions[i].text = abilityInfo.description;
      _lblDescriptions[i].gameObject.SetActive(true);

      // Update ability title
      _lblTitles[i].text = abilityInfo.name;
      _lblTitles[i].gameObject.SetActive(true);
    }

    // Hide unavailable abilities
    for (int i = abilityCount, size = _imgAbilityIcons.Length; i < size; i++) {
      _imgAbilityIcons[i].gameObject.SetActive(false);
    }
    // Each array hides its own tail, so arrays of different lengths are each handled correctly.
    for (int i = abilityCount, size = _lblDescriptions.Length; i < size; i++) {
      _lblDescriptions[i].gameObject.SetActive(false);
    }
    for (int i = abilityCount, size = _lblTitles.Length; i < size; i++) {
      _lblTitles[i].gameObject.SetActive(false);
    }
  }

  #region Handles
  void HandleBtnHideClick(View button) {
    OnHideButtonClick();
  }
  #endregion
}

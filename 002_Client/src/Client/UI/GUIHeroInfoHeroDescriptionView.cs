/*
 * Hero description panel view. SetupHeroInfo writes the text and subscribes the hide button; Hide
 * removes that subscription, stops the view's coroutines and then hides.
 */
using System;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
  public class GUIHeroInfoHeroDescriptionView : View
  {
    [SerializeField] UIButtonView _btnHideView;

    [Header("Main section")]
    [SerializeField] TextMeshProUGUI _lblName;
    [SerializeField] float _titleBorderOffset;
    [SerializeField] Image _imgTitleHightlight;
    [SerializeField] TextMeshProUGUI _lblDescription;

    public Action OnHideClick = () => {};

    public override void Hide()
    {
      StopAllCoroutines();
      _btnHideView.Command.Clicked -= OnHideButtonTap;
      base.Hide();
    }
    
    public void SetupHeroInfo(string description)
    {
      _lblDescription.text = description;
      // The hide button is wired here rather than in Show, so it reports taps only after a
      // description has been set.
      _btnHideView.Command.Clicked += OnHideButtonTap;
    }

    void OnHideButtonTap(View button)
    {
      OnHideClick();
    }
  }
}

/*
 * Controller for the hero description panel. It loads the panel prefab under the parent given at
 * construction, forwards description text to the view, and relays the view's hide tap outward
 * through OnPanelHide.
 */
using System;
using UISystem;
using UnityEngine;
using View = UISystem.View;

namespace Client.UI
{
  public class GUIHeroInfoHeroDescriptionController : BaseWindowController
  {
    public Action OnPanelHide = () => {};

    readonly GameObject _preferedParent;
    
    GUIHeroInfoHeroDescriptionView _localView;
    GUIHeroInfoHeroDescriptionView localView
    {
      get
      {
        // Casts the base View once and caches it; while the cast yields null it is retried on each
        // access.
        if (_localView == null)
          _localView = View as GUIHeroInfoHeroDescriptionView;
        return _localView;
      }
    }

    public GUIHeroInfoHeroDescriptionController(GameObject preferedParent) : base(null, UISystem.Constants.WindowType.HeroInfoPanel)
    {
      _preferedParent = preferedParent;
    }
    
    public void SetupHeroInfo(string description)
    {
      localView.SetupHeroInfo(description);
    }
    
    public override void ShowWindow(int priority)
    {
      // The hide callback is attached to the view before the base shows it, so a tap is relayed
      // from the moment the panel appears.
      localView.OnHideClick = OnHideClick;
      base.ShowWindow(priority);
    }

    public override void HideWindow()
    {
      base.HideWindow();
    }

    public override string GetPathToView()
    {
      return "Assets/_DATA/GUI/windows/2_15_heroinfo_screen/InfoPanels/HeroInfoPanel.prefab";
    }
    
    protected override GameObject GetPreferedViewParent()
    {
      return _preferedParent;
    }
    
    void OnHideClick()
    {
      OnPanelHide();
    }
  }
}

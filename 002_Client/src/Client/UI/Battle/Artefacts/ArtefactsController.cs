/*
 * Runs the in-battle artefacts HUD window. It offers two recommended artefacts for the next free
 * slot, plus a button that opens the full choose-artefact widget. PlayerUnit must be set before
 * Refresh or before the first UI update, because updateUI reads the unit's equipment. Between
 * OnWindowWillShow and OnWindowDidHide the controller registers two visibility wrappers, for the
 * fast-select group and the collection button. These let an outside visibility controller show,
 * hide and highlight those parts. Activation requests from either the fast buttons or the widget
 * are passed to OnArtefactShouldActivate.
 */
using Client.CoreLoop;
using Client.Visual.Controllers;
using UISystem;

namespace Client.UI.Battle.Artefacts
{
	public sealed class ArtefactsController : BaseWindowController
	{
		public delegate void OnArtefactShouldActivateEventHandler(short artefactID);

		private ChooseArtefactWidgetController widgetController;

		private IPlayerData playerData;

		private Client.CoreLoop.IArtefactsData artefactsData;

		private readonly IVisibilityController _visibilityController;

		/// <summary>
		/// Must be assigned before any artefact button is clicked, since onArtefactButtonClick
		/// calls it without a null check.
		/// </summary>
		public OnArtefactShouldActivateEventHandler OnArtefactShouldActivate;

		private WindowElementVisibiltyWrapper _fastMenuVisibilityHanlder;

		private WindowElementVisibiltyWrapper _collectionMenuVisibilityHanlder;

		private Shared.Battle.IUnit _playerUnit;

		/// <summary>
		/// The view is set later by the base window system, because the constructor passes null. It
		/// is null if the view is not an ArtefactsView.
		/// </summary>
		private ArtefactsView LocalView
		{
			get
			{
				return View as ArtefactsView;
			}
		}

		public Shared.Battle.IUnit PlayerUnit
		{
			get
			{
				return _playerUnit;
			}
			set
			{
				_playerUnit = value;
				// The widget gets the same unit so that both controllers describe the same
				// equipment.
				widgetController.PlayerUnit = value;
				updateUI();
			}
		}

		public ArtefactsController(IPlayerData playerData, IVisibilityController visibilityController)
			: base(null, UISystem.Constants.WindowType.Artefacts)
		{
			this.playerData = playerData;
			artefactsData = this.playerData.ArtefactsData.Get();
			widgetController = new ChooseArtefactWidgetController(playerData, visibilityController);
			_visibilityController = visibilityController;
		}

		private void CloseChooseArtefactWidget()
		{
			// Both widget callbacks are cleared after hiding, so a closed widget cannot report
			// back.
			WindowsPool.Instance.HideWindow(widgetController);
			widgetController.OnArtefactShouldActivate = null;
			widgetController.OnShouldCloseAndPlayEffect = null;
		}

		public void Refresh()
		{
			if (widgetController != null && widgetController.IsActive())
			{
				widgetController.Refresh();
			}
			updateUI();
		}

		private void updateUI()
		{
			// ActiveArtefactsCount is also the index of the next slot. Recommendations are shown
			// only when that slot is unlocked and still empty. For example, with one active
			// artefact, slot 1 must be unlocked and inactive, or the fast-select artefacts are
			// hidden.
			int activeArtefactsCount = PlayerUnit.Equipment.ActiveArtefactsCount;
			bool flag = PlayerUnit.Equipment.IsArtefactSlotUnlocked(activeArtefactsCount) && !PlayerUnit.Equipment.IsArtefactSlotActive(activeArtefactsCount);
			if (!flag)
			{
				LocalView.HideArtefacts();
				return;
			}
			Shared.Battle.Artefacts.RecommendedArtefacts recommendedArtefacts = PlayerUnit.Equipment.GetRecommendedArtefacts();
			RecommendedArtefactData recommendedArtefactData = new RecommendedArtefactData(recommendedArtefacts.First, artefactsData);
			RecommendedArtefactData recommendedArtefactData2 = new RecommendedArtefactData(recommendedArtefacts.Second, artefactsData);
			LocalView.SetArtefacts(recommendedArtefactData, recommendedArtefactData2);
		}

		private void onButtonClick()
		{
			OpenChooseArtefactWidget();
			// The collection wrapper exists only while the window is shown, so this click handler
			// relies on OnWindowWillShow having run.
			_collectionMenuVisibilityHanlder.Deselect();
		}

		private void OpenChooseArtefactWidget()
		{
			WindowsPool.Instance.ShowWindow(widgetController, UISystem.Constants.WindowsLayer.Blocker);
			widgetController.OnShouldCloseAndPlayEffect = OnShouldCloseChooseArtefactWidget;
			// This copies the delegate value held at this moment. If OnArtefactShouldActivate is
			// reassigned later, the widget only sees the change when it is opened again.
			widgetController.OnArtefactShouldActivate = OnArtefactShouldActivate;
		}

		private void OnShouldCloseChooseArtefactWidget(bool shouldPlayEffectFromButton)
		{
			CloseChooseArtefactWidget();
			if (shouldPlayEffectFromButton)
			{
				LocalView.PlayActivateArtefactFXFromChooseArtefactWidgetButton();
			}
		}

		public override void OnWindowWillShow()
		{
			base.OnWindowWillShow();
			LocalView.OnOpenWidgetButtonClicked = onButtonClick;
			LocalView.OnArtefactButtonClicked = onArtefactButtonClick;
			// Fresh wrappers are made on each show. They turn visibility and highlight requests
			// into calls on the matching view elements.
			_fastMenuVisibilityHanlder = new WindowElementVisibiltyWrapper(Shared.Battle.HUDElement.FastSelectArtifact, SetFastMenuVisible, SetHightlightFastMenu);
			_collectionMenuVisibilityHanlder = new WindowElementVisibiltyWrapper(Shared.Battle.HUDElement.ArtifactsCollectionButton, SetShowCollectionMenuVisible, SetHightlightCollectionMenu);
			_visibilityController.RegisterElement(_fastMenuVisibilityHanlder, true);
			_visibilityController.RegisterElement(_collectionMenuVisibilityHanlder, true);
		}

		public override void OnWindowDidHide()
		{
			base.OnWindowDidHide();
			LocalView.OnOpenWidgetButtonClicked = null;
			LocalView.OnArtefactButtonClicked = null;
			// The same wrapper instances that were registered are unregistered, and only then are
			// the fields cleared.
			_visibilityController.UnregisterElement(_fastMenuVisibilityHanlder);
			_visibilityController.UnregisterElement(_collectionMenuVisibilityHanlder);
			_fastMenuVisibilityHanlder = null;
			_collectionMenuVisibilityHanlder = null;
		}

		private void onArtefactButtonClick(short artefactID)
		{
			// The outside handler is told first, then the view plays its activation. Any highlight
			// on the fast menu is then cleared, which also runs its stop callback.
			OnArtefactShouldActivate(artefactID);
			LocalView.ActivateArtefact(artefactID);
			_fastMenuVisibilityHanlder.Deselect();
		}

		private void SetFastMenuVisible(bool value)
		{
			LocalView.ChangeVisibilityFastSelectContainer(value);
		}

		private void SetHightlightFastMenu(bool value)
		{
			LocalView.ChangeVisibilityFastSelectHighlight(value);
		}

		private void SetShowCollectionMenuVisible(bool value)
		{
			LocalView.ChangeVisibilityOpenCollectionButton(value);
		}

		private void SetHightlightCollectionMenu(bool value)
		{
			LocalView.ChangeVisibilityCollectionButtonHighlight(value);
		}
	}
}

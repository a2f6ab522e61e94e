/*
 * Manages a row of artefact slots that are spawned from a pooled prefab. Setting SlotsCount
 * destroys and recreates the whole row, then adjusts the background and subtitle. After that, the
 * owner fills each index with SetActiveSlot or SetEmptySlot. Slot clicks go through OnClickSlot to
 * OnSlotClicked with the slot's DescID. Show wires these handlers and Hide clears them. Awake
 * removes any slot views already placed under this object, so only spawned slots exist.
 */
using System.Collections.Generic;
using UISystem;
using UnityEngine;

namespace Client.UI.Battle.Artefacts
{
	internal sealed class ArtefactSlotsView : View
	{
		public delegate void SlotClickEventHandler(short descID);

		private const string PATH_TO_SLOT_VIEW_PREFAB = "Assets/_DATA/GUI/windows/Artefacts/ArtefactSlotView.prefab";

		[SerializeField]
		private Transform slotsParent;

		[SerializeField]
		private GameObject battleArtefactsBackground;

		[SerializeField]
		private GameObject subtitleLabel;

		[SerializeField]
		private GameObject activateArtefactFX;

		private List<ArtefactSlotView> artefactSlotViews = new List<ArtefactSlotView>();

		public SlotClickEventHandler OnSlotClicked;

		/// <summary>
		/// The getter is private. The setter rebuilds only when the count changes, so setting the
		/// same count keeps the current slots and their contents.
		/// </summary>
		public int SlotsCount
		{
			private get
			{
				return artefactSlotViews.Count;
			}
			set
			{
				if (artefactSlotViews.Count != value)
				{
					ClearSlotViews();
					CreateSlotViews(value);
					UpdateLayout();
				}
			}
		}

		/// <summary>
		/// The index must be below SlotsCount. Otherwise the List indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void SetActiveSlot(int index, Sprite icon, bool isSpark, int level, short descID)
		{
			artefactSlotViews[index].SetActive(icon, isSpark, level, descID);
		}

		public void SetEmptySlot(int index, int level, bool isSpark, bool isCurrent)
		{
			artefactSlotViews[index].SetEmpty(level, isSpark, isCurrent);
		}

		/// <summary>
		/// Selects every slot whose DescID matches and deselects all others. If two slots share the
		/// ID, both are selected.
		/// </summary>
		public void SetSelectedSlot(short descID)
		{
			foreach (ArtefactSlotView artefactSlotView in artefactSlotViews)
			{
				artefactSlotView.IsSelected = artefactSlotView.DescID == descID;
			}
		}

		/// <summary>
		/// The effect is moved onto the slot and drawn last among its siblings. It is then switched
		/// off and on, so it is re-enabled even if it was already active.
		/// </summary>
		public void PlayActivateArtefactFX(int index)
		{
			activateArtefactFX.transform.position = artefactSlotViews[index].transform.position;
			activateArtefactFX.transform.SetAsLastSibling();
			activateArtefactFX.gameObject.SetActive(false);
			activateArtefactFX.gameObject.SetActive(true);
		}

		private void Awake()
		{
			ArtefactSlotView[] componentsInChildren = GetComponentsInChildren<ArtefactSlotView>();
			ArtefactSlotView[] array = componentsInChildren;
			foreach (ArtefactSlotView artefactSlotView in array)
			{
				Object.Destroy(artefactSlotView.gameObject);
			}
		}

		public override void Show(int priority)
		{
			base.Show(priority);
			// The handlers are assigned again here because Hide set every slot's OnClick to null.
			SubscribeForClickEvents();
			HideActivateArtefactFX();
		}

		private void HideActivateArtefactFX()
		{
			activateArtefactFX.gameObject.SetActive(false);
		}

		private void SubscribeForClickEvents()
		{
			foreach (ArtefactSlotView artefactSlotView in artefactSlotViews)
			{
				artefactSlotView.OnClick = OnClickSlot;
			}
		}

		public override void Hide()
		{
			base.Hide();
			UnsubscribeForClickEvents();
		}

		private void UnsubscribeForClickEvents()
		{
			foreach (ArtefactSlotView artefactSlotView in artefactSlotViews)
			{
				artefactSlotView.OnClick = null;
			}
		}

		private void UpdateLayout()
		{
			// The battle background and subtitle appear only when there is more than one slot.
			battleArtefactsBackground.SetActive(SlotsCount > 1);
			subtitleLabel.gameObject.SetActive(SlotsCount > 1);
		}

		private void ClearSlotViews()
		{
			// OnClick is cleared before each slot goes back to the pool, so a reused instance
			// cannot call into this view.
			foreach (ArtefactSlotView artefactSlotView in artefactSlotViews)
			{
				artefactSlotView.OnClick = null;
				GameObjectsPool.SafeDespawn(artefactSlotView.gameObject);
			}
			artefactSlotViews.Clear();
		}

		private void CreateSlotViews(int count)
		{
			GameObjectsPool instanceForScene = NotSingleton<GameObjectsPool>.InstanceForScene(base.gameObject.scene);
			for (int i = 0; i < count; i++)
			{
				ArtefactSlotView artefactSlotView = instanceForScene.SpawnAndReturnComponent<ArtefactSlotView>("Assets/_DATA/GUI/windows/Artefacts/ArtefactSlotView.prefab", false);
				artefactSlotView.OnClick = OnClickSlot;
				artefactSlotView.transform.SetParent(slotsParent, false);
				artefactSlotViews.Add(artefactSlotView);
			}
		}

		private void OnClickSlot(ArtefactSlotView slotView)
		{
			OnSlotClicked(slotView.DescID);
		}
	}
}

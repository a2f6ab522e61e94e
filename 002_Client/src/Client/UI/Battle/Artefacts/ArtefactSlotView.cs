/*
 * One slot in the row of equipped artefacts. SetActive fills the slot with an equipped artefact's
 * icon and level, and turns its button on. SetEmpty shows placeholder frames and an optional team
 * level requirement, turns the button off and clears the selection. The button subscription lives
 * from Awake to OnDestroy. A click reports the slot itself through OnClick, and the owner reads
 * DescID from it.
 */
using System;
using I2.Loc;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI.Battle.Artefacts
{
	internal sealed class ArtefactSlotView : View
	{
		[SerializeField]
		private Image sparkIcon;

		[SerializeField]
		private Image emptySparkIcon1;

		[SerializeField]
		private Image emptySparkIcon2;

		[SerializeField]
		private Image battleArtefactIcon;

		[SerializeField]
		private Image emptyBattleIcon;

		[SerializeField]
		private TMPro.TextMeshProUGUI lblTeamLevel;

		[SerializeField]
		private TMPro.TextMeshProUGUI lblLevel;

		[SerializeField]
		private UIButtonView buttonView;

		[SerializeField]
		private GameObject imgSelection;

		/// <summary>
		/// Starts as an empty delegate. An owner that replaces it with null must not let a click
		/// reach OnClickButton afterwards.
		/// </summary>
		public Action<ArtefactSlotView> OnClick = delegate
		{
		};

		/// <summary>
		/// The CURRENT colors mark the empty slot that is next to be filled. The NORMAL colors are
		/// used for other empty slots.
		/// </summary>
		private static readonly Color CURRENT_SLOT_FRAME_COLOR = new Color(0.1f, 0.56f, 0.91f);

		private static readonly Color CURRENT_SLOT_TEXT_COLOR = new Color(0.88f, 0.93f, 0.96f);

		private static readonly Color NORMAL_SLOT_FRAME_COLOR = new Color(0f, 0.33f, 0.58f);

		private static readonly Color NORMAL_SLOT_TEXT_COLOR = new Color(0.09f, 0.38f, 0.61f);

		public short DescID { get; set; }

		private void Awake()
		{
			buttonView.Command.Clicked += OnClickButton;
		}

		private void OnClickButton(View button)
		{
			OnClick(this);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			buttonView.Command.Clicked -= OnClickButton;
		}

		public bool IsSelected
		{
			set
			{
				imgSelection.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// DescID is stored here so the owner can match selection and clicks to an artefact.
		/// SetActive does not change colors or IsSelected.
		/// </summary>
		public void SetActive(Sprite icon, bool isSpark, int level, short descID)
		{
			lblTeamLevel.gameObject.SetActive(false);
			sparkIcon.gameObject.SetActive(isSpark);
			battleArtefactIcon.gameObject.SetActive(!isSpark);
			emptyBattleIcon.gameObject.SetActive(false);
			emptySparkIcon1.gameObject.SetActive(false);
			emptySparkIcon2.gameObject.SetActive(false);
			buttonView.Enable = true;
			lblLevel.gameObject.SetActive(true);
			lblLevel.text = Constants.GetLevelAsLocalizedString(level);
			DescID = descID;
			if (isSpark)
			{
				sparkIcon.sprite = icon;
				battleArtefactIcon.sprite = null;
			}
			else
			{
				battleArtefactIcon.sprite = icon;
				sparkIcon.sprite = null;
			}
		}

		public void SetEmpty(int teamLevelNeeded, bool isSpark, bool isCurrent)
		{
			// The requirement label appears only for levels above 1. For example, 1 hides it, and
			// 3 shows the localized team level text with 3 filled in.
			if (teamLevelNeeded > 1)
			{
				lblTeamLevel.gameObject.SetActive(true);
				lblTeamLevel.text = StringUtil.SafeFormat(ScriptLocalization.Get("choose_artefact_screen/team_level"), teamLevelNeeded);
			}
			else
			{
				lblTeamLevel.gameObject.SetActive(false);
			}
			lblLevel.gameObject.SetActive(false);
			sparkIcon.gameObject.SetActive(false);
			battleArtefactIcon.gameObject.SetActive(false);
			// A spark slot shows two placeholder frames. A battle slot shows one.
			emptyBattleIcon.gameObject.SetActive(!isSpark);
			emptySparkIcon1.gameObject.SetActive(isSpark);
			emptySparkIcon2.gameObject.SetActive(isSpark);
			buttonView.Enable = false;
			IsSelected = false;
			// Only the empty-state elements are recolored, which is why this runs from SetEmpty
			// alone.
			UpdateColors(isCurrent);
		}

		private void UpdateColors(bool isCurrent)
		{
			if (isCurrent)
			{
				lblTeamLevel.color = CURRENT_SLOT_TEXT_COLOR;
				emptyBattleIcon.color = CURRENT_SLOT_FRAME_COLOR;
				emptySparkIcon1.color = CURRENT_SLOT_FRAME_COLOR;
				emptySparkIcon2.color = CURRENT_SLOT_FRAME_COLOR;
			}
			else
			{
				lblTeamLevel.color = NORMAL_SLOT_TEXT_COLOR;
				emptyBattleIcon.color = NORMAL_SLOT_FRAME_COLOR;
				emptySparkIcon1.color = NORMAL_SLOT_FRAME_COLOR;
				emptySparkIcon2.color = NORMAL_SLOT_FRAME_COLOR;
			}
		}
	}
}

/*
 * Fills one artefact slot. Setup picks the spark or battle container from the type and puts the
 * icon in that container's image. It shows a shard count only when the count is above one, and it
 * passes the tooltip text on when a tooltip button is assigned.
 */
using Shared;
using Shared.CommonData;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
	public class ArtefactSlotView: MonoBehaviour
	{
		private static readonly string COUNT_FORMAT = "x{0}";

		public GameObject battleArtefactContainer;
		public Image      battleArtefactImage;

		public GameObject sparkArtefactContainer;
		public Image      sparkArtefactImage;

		public Text shardsCount;

		[SerializeField]
		private TooltipButton tooltipButton;

		public void Setup(Sprite          icon,
						  ArtefactType    type,
						  ArtefactRarity  rarity,
						  int             count,
						  string          tooltipTitle,
						  string          tooltipDescription)
		{
			Image currentImage;

			// Only SPARK uses the spark container; every other type goes to the battle container.
			if (type == ArtefactType.SPARK)
			{
				battleArtefactContainer.SetActive(false);
				sparkArtefactContainer.SetActive(true);
				currentImage = sparkArtefactImage;
			}
			else
			{
				battleArtefactContainer.SetActive(true);
				sparkArtefactContainer.SetActive(false);
				currentImage = battleArtefactImage;
			}

			currentImage.sprite = icon;

			// A count of 3 shows "x3". A count of 1, 0 or less hides the label.
			if (count > 1)
			{
				shardsCount.gameObject.SetActive(true);
				shardsCount.text = string.Format(COUNT_FORMAT, count);
			}
			else
			{
				shardsCount.gameObject.SetActive(false);
			}

			if (tooltipButton != null)
			{
				tooltipButton.Title = tooltipTitle;
				tooltipButton.Description = tooltipDescription;
			}
		}
	}
}

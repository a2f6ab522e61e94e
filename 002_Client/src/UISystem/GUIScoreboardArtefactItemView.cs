/*
 * One artefact slot on the scoreboard, showing either an empty image or the shard's icon with a
 * tooltip. SetData stores the artefact and shard data, loads the icon from the shard's icon path
 * and fills the tooltip with the localized name and a description. Spark artefacts take their
 * description from their spark's ability info key, and others from a generated description key.
 * Clear goes back to the empty image and blanks the tooltip.
 */
using System;
using I2.Loc;
using Shared.CommonData;
using Shared.Utils;
using UnityEngine;
using UnityEngine.UI;
using Shared;

namespace UISystem
{
    public class GUIScoreboardArtefactItemView : View
    {
        [SerializeField]
        private Image _imgEmpty;

        [SerializeField]
        private Image _imgIcon;

        /// <summary>
        /// Derived from the icon's active flag, so it reads true after Clear and false after
        /// SetData.
        /// </summary>
        public bool IsSlotEmpty
        {
            get { return !_imgIcon.gameObject.activeSelf; }
        }
        
        /// <summary>
        /// Looked up on the first tooltip update; before that, Clear has no tooltip to blank.
        /// </summary>
        private Client.UI.TooltipButton tooltipButton;
        
        private IArtefactData _artefactData;
        private IItemData _shardData;

        public void Clear()
        {
            _imgEmpty.gameObject.SetActive(true);
            _imgIcon.gameObject.SetActive(false);

            if (tooltipButton != null)
            {
                tooltipButton.Title = string.Empty;
                tooltipButton.Description = string.Empty;
            }
        }

        public void SetEmptyColor(Color c)
        {
            _imgEmpty.color = c;
        }
        
        public void SetData(IArtefactData artefactData, IItemData shardData)
        {
            // Both values are kept for UpdateData, which reads the shard's icon and the artefact's
            // tag and type.
            _artefactData = artefactData;
            _shardData = shardData;
            
            UpdateData();
        }
        
        private void UpdateData()
        {
            _imgEmpty.gameObject.SetActive(false);
            _imgIcon.gameObject.SetActive(true);

            _imgIcon.sprite = Client.ResourceSystem.Instance.LoadAsset<Sprite>(_shardData.Icon);
            
            UpdateTooltip();
        }

        private void UpdateTooltip()
        {
            if (tooltipButton == null)
            {
                // If the object has no TooltipButton, only the icon updates and the lookup is
                // tried again on the next update.
                tooltipButton = GetComponent<Client.UI.TooltipButton>();
            }

            if (tooltipButton != null)
            {
                string name = ScriptLocalization.GetUseKeyIfEmpty(LocalicationKeyGenerationMethods.GenerateArtefactNameKey(_artefactData.Tag));
                string description = null;
                
                bool isSparkArtefact = _artefactData.Type == ArtefactType.Spark;
                if (isSparkArtefact)
                {
                    // A Spark type is taken to mean the data implements ISparkArtefactData; only
                    // the middle out value, the ability info key, is used.
                    ISparkArtefactData sparkArtefactData = _artefactData as ISparkArtefactData;
                    sparkArtefactData.Spark.GetAbilityInfo(out _, out string abilityInfoKey, out _);
                    
                    // Both description paths pass the same tooltip character-count constant.
                    description = ScriptLocalization.Get(abilityInfoKey, true, Client.Constants.TOOLTIP_DESCRIPTION_CHARACTERS_COUNT);
                }
                else
                {
                    description = ScriptLocalization.GetUseKeyIfEmpty(LocalicationKeyGenerationMethods.GenerateArtefactDescriptionKey(_artefactData.Tag), true, Client.Constants.TOOLTIP_DESCRIPTION_CHARACTERS_COUNT);
                }
                
                tooltipButton.Title = name;
                tooltipButton.Description = description;
            }
        }
    }
}

/*
 * Displays one recommended artefact. SetArtefact fills in an icon, a level label and a rich-text
 * description built by FormatDescription, and stores the artefact's DescID for whoever handles
 * clicks. The description can be faded out by a coroutine, and any later SetArtefact call stops
 * that fade and restores full opacity. Show subscribes to the button and Hide unsubscribes, and
 * each click is forwarded through OnClick with this view as the argument.
 */
using System;
using System.Collections;
using System.Text;
using Client.Data;
using Shared;
using Shared.CommonData;
using Shared.Data;
using TMPro;
using UISystem;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI.Battle.Artefacts
{

    /// <summary>
    /// View for one recommended artefact
    /// </summary>
    
    internal sealed class RecommendedArtefactView : View
    {
        [SerializeField] private GameObject contentRoot;
        [SerializeField] Image sparkIcon;
        [SerializeField] Image battleArtefactIcon;
        [SerializeField] TextMeshProUGUI lblDescription;
        [SerializeField] TextMeshProUGUI lblLevel;
        [SerializeField] UIButtonView buttonView;
        [SerializeField] CanvasGroup descriptionCanvasGroup;
        /// <summary>
        /// The running fade, kept so that a new fade or SetArtefact can stop it; null when no fade
        /// is tracked.
        /// </summary>
        Coroutine fadeOutCoroutine;
        const float FADEOUT_DURATION = 1f;
        public short DescID {get; set;}
        /// <summary>
        /// Starts as an empty lambda so OnClickButton can invoke it without a null check; assigning
        /// a new delegate removes that default.
        /// </summary>
        public Action<RecommendedArtefactView> OnClick = a => {};

        public void SetArtefact(RecommendedArtefactData artefactData)
        {
            // Switching the root off and then on makes Unity run the disable and enable callbacks
            // on it and its children again, which restarts any setup driven by enabling.
            contentRoot.gameObject.SetActive(false);
            contentRoot.gameObject.SetActive(true);
            CancelFadeOut();

            // IsSpark decides which one of the two icons is shown; the hidden icon's sprite is
            // cleared below.
            sparkIcon.gameObject.SetActive(artefactData.IsSpark);
            battleArtefactIcon.gameObject.SetActive(!artefactData.IsSpark);

            lblLevel.text = Constants.GetLevelAsLocalizedString(artefactData.Level);
            lblDescription.text = FormatDescription(artefactData);
            DescID = artefactData.DescID;
            if(artefactData.IsSpark)
            {
                sparkIcon.sprite = artefactData.Icon;
                battleArtefactIcon.sprite = null;
            }
            else
            {
                battleArtefactIcon.sprite = artefactData.Icon;
                sparkIcon.sprite = null;
            }
        }

        public void HideArtefact()
        {
            contentRoot.gameObject.SetActive(false);
        }

        private void CancelFadeOut()
        {
            if (fadeOutCoroutine != null)
            {
                StopCoroutine(fadeOutCoroutine);
                fadeOutCoroutine = null;
            }
            descriptionCanvasGroup.alpha = 1f;
        }

        public void FadeOutDescription()
        {
            // StartCoroutine fails on an inactive object, so a view that isn't active skips the
            // fade and keeps its current alpha.
            if(isActiveAndEnabled)
            {
                if (fadeOutCoroutine != null) StopCoroutine(fadeOutCoroutine);
                fadeOutCoroutine = StartCoroutine(FadeOutDescriptionCoroutine());
            }
        }

        private IEnumerator FadeOutDescriptionCoroutine()
        {
            float startTime = Time.time;
            while (Time.time - startTime < FADEOUT_DURATION)
            {
                // The alpha eases from 1 to 0 over FADEOUT_DURATION seconds; for example, half a
                // second in gives t = 0.5 and an alpha of 0.5.
                descriptionCanvasGroup.alpha = Mathf.SmoothStep(1f, 0f,(Time.time - startTime)/FADEOUT_DURATION );
                yield return null;
            }
        }

        public string FormatDescription(RecommendedArtefactData artefactData)
        {
            var stringBuilder = new StringBuilder();

            // The result is a title line in the rarity color, then an optional ability line for
            // non-spark artefacts, then the stat buffs joined by commas with no trailing newline;
            // two buffs give "+v1 n1, +v2 n2", and with no buffs only the title lines remain.
            var titleColor = Constants.ARTEFACT_RARITY_TEXT_COLOR[artefactData.Rarity];
            stringBuilder.AppendFormat("<color={0}>{1}</color>\n", titleColor.ToRGBHex(), artefactData.Title);

            if(!artefactData.IsSpark && !string.IsNullOrEmpty(artefactData.AbilityTitle))
            {
                stringBuilder.AppendFormat("<color=#F0FAFF>{0}</color>\n", artefactData.AbilityTitle);
            }

            var useComma = false;

            foreach(var param in artefactData.StatBuffs)
            {
                // The separator goes before every buff except the first.
                if (useComma) stringBuilder.Append(", ");

                stringBuilder.AppendFormat("+{0} {1}",
                                           Client.CoreLoop.InventoryHelper.GetRPGParamValue(param.Parameter, param.Value),
                                           Client.CoreLoop.InventoryHelper.GetRPGParamName(param.Parameter));

                useComma = true;
            }

            return stringBuilder.ToString();
        }

        public override void Show(int priority)
        {
            base.Show(priority);

            // Each Show must be paired with a Hide; calling Show twice in a row would add the
            // handler twice and fire OnClick twice per click.
            buttonView.Command.Clicked += OnClickButton;
        }

        public override void Hide()
        {
            base.Hide();

            buttonView.Command.Clicked -= OnClickButton;
        }

        private void OnClickButton(View button)
        {
            OnClick(this);
        }
    }
}

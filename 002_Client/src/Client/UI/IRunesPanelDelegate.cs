/*
 * Runes panel delegate. A changed rune set is given one callback for apply or discard and one for
 * cancel.
 */
using FeaturesNotification;
using System;

namespace Client.UI
{
    public interface IRunesPanelDelegate : IHeroInfoPanelDelegate
    {
        void OnRuneSetChanged(Action onApplyOrDiscardChanges, Action onCancelChanges);
        DirtyRuneSetInfo GetDirtyRuneSetForIndex(int index);
        void SetSelectedRuneSetID(short runeSetID);
        /// <summary>
        /// column and row are passed by ref, so the placement is written back into the caller's
        /// variables.
        /// </summary>
        void ConvertRuneIDToPlacement(int runeID, ref int column, ref int row);
        IRuneLevelDelegate GetRuneLevelDelegate();
        IFeatureAvailabilityNotifier GetFeatureNotifier();
    }
}

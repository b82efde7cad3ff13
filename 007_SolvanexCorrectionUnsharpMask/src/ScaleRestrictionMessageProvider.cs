/*
 * Decides whether the unsharp mask correction should show its restriction message, taken from
 * resources, at a given scale. With auto mode on outside preset editing, the answer depends on the
 * source item's state flags; otherwise it depends on the correction's Active flag. Changes to
 * either flag trigger a refresh so the answer is recomputed.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common;
using Solvanex.Correction.UnsharpMask.Properties;
using LandeZa.Common;
using LandeZa.ToolBox.Engine;

namespace Solvanex.Correction.UnsharpMask
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScaleRestrictionMessageProvider : ScaleRestrictionMessageProviderBase
    {
        public override string RestrictionMessage
        {
            get { return Resources.RollupLabel; }
        }

        public override bool HasRestrictionMessage(uint scale)
        {
            if (CurrentController == null) return false;

            // The auto branch applies only outside preset editing; in preset editing the Active
            // flag decides even when auto is on.
            if (!CurrentController.IsPresetEdition && CurrentController.GetValueOrDefault<IUnsharpMaskCorrection, bool>(c => c.ActiveAuto))
            {
                // True only when PreviewSource is set and Realspreview is not: PreviewSource alone
                // gives true, both flags give false.
                bool isNonPreview = (CurrentController.SourceItemState & ProcessingItemStates.PreviewSource) == ProcessingItemStates.PreviewSource
                    && !((CurrentController.SourceItemState & ProcessingItemStates.Realspreview) == ProcessingItemStates.Realspreview);
                // A scale of zero yields no message in either branch.
                if (scale > 0)
                    return isNonPreview;
                else
                    return false;
            }
            else
            {
                if (scale > 0)
                    return CurrentController.GetValueOrDefault<IUnsharpMaskCorrection, bool>(c => c.Active);
                else
                    return false;
            }
        }

        protected override void ValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof(IUnsharpMaskCorrection))
            {
                // These are literal strings, so renaming either property would silently stop the
                // refreshes.
                if (propertyName == "ActiveAuto" || propertyName == "Active")
                {
                    OnRefreshNeeded();
                }
            }
        }
    }
}

/*
 * Decides whether the lens softness restriction message shows at a given scale, based on the
 * current controller's correction settings. It also asks for a refresh when those settings change,
 * so the shown state stays current. The shared creation policy makes MEF hand out a single
 * instance.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.LensSoftness
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ScaleRestrictionMessageProvider : Solvanex.Correction.Common.ScaleRestrictionMessageProviderBase
    {
        public override string RestrictionMessage
        {
            get { return LensSoftness.Properties.Resources.RollupLabel; }
        }
        
        public override bool HasRestrictionMessage(uint scale)
        {
            if(this.CurrentController == null)
                return false;

            // When auto mode is on outside preset editing, the result depends on the source item's
            // HasCaf flag rather than on Active.
            if (!this.CurrentController.IsPresetEdition && this.CurrentController.GetValueOrDefault<ILensSoftnessCorrection, bool>(c => c.ActiveAuto))
            {
                bool isActive = (this.CurrentController.SourceItemState & SourceItemState.HasCaf) == SourceItemState.HasCaf;
                // A scale of 0 never shows the message, whatever the flags say.
                return scale > 0 && isActive;
            }

            return scale > 0 && this.CurrentController.GetValueOrDefault<ILensSoftnessCorrection, bool>(c => c.Active);
        }
        
        protected override void ValueChanged(System.Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            if (correctionType == typeof (ILensSoftnessCorrection))
            {
                // Only these two properties affect HasRestrictionMessage, so other changes skip
                // the refresh.
                if (propertyName == "ActiveAuto" || propertyName == "Active")
                    this.OnRefreshNeeded();
            }
        }
    }
}

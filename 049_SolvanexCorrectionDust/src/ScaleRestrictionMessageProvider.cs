/*
 * Supplies the dust module's restriction message for a scale, shown only when a controller exists,
 * the scale is nonzero and the dust correction reports Active, and asks for a refresh when Active
 * changes.
 */
using System;
using System.Linq.Expressions;
using Solvanex.Correction.Common;

namespace Solvanex.Correction.Dust
{
    internal class ScaleRestrictionMessageProvider : ScaleRestrictionMessageProviderBase
    {
        public override string RestrictionMessage
        {
            get
            {
                return Properties.Resources.ModuleDescription;
            }
        }

        public override bool HasRestrictionMessage(uint scale)
        {
            if (CurrentController != null)
            {
                if (scale > 0)
                {
                    // The Active value read here decides the answer; a zero scale or a missing
                    // controller gives false without reading it.
                    return CurrentController.GetValueOrDefault<IDustCorrection, bool>(c => c.Active);
                }
                return false;
            }
            return false;
        }

        protected override void ValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            // Changes to other properties or correction types are ignored, since only Active
            // affects the result.
            if (correctionType == typeof(IDustCorrection) && propertyName == "Active")
            {
                OnRefreshNeeded();
            }
        }
    }
}

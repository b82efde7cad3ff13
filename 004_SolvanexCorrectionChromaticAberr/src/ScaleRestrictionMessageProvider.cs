/*
 * Reports whether a scale gets a restriction message from the chromatic aberration correction's
 * Active flag on the current controller, and requests a refresh whenever that flag changes, so
 * shown messages follow the setting.
 */
namespace Solvanex.Correction.ChromaticAberration
{
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;

    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ScaleRestrictionMessageProvider : Solvanex.Correction.Common.ScaleRestrictionMessageProviderBase
    {
        #region Public Methods and Operators

        public override bool HasRestrictionMessage(uint scale)
        {
            if (this.CurrentController != null)
            {
                // A scale of zero never gets a message; for example, scale 3 with Active true
                // returns true.
                return scale > 0 && this.CurrentController.GetValueOrDefault<IChromaticAberrationCorrection, bool>(c => c.Active);
            }

            return false;
        }

        #endregion

        #region Methods

        protected override void ValueChanged(System.Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            // The property is matched by a literal string, so renaming Active would silently stop
            // these refreshes.
            if (correctionType == typeof(IChromaticAberrationCorrection) && propertyName == "Active")
            {
                this.OnRefreshNeeded();
            }
        }

        #endregion

        public override string RestrictionMessage
        {
            get
            {
                return Properties.Resources.LabelAntiAC;
            }
        }
    }
}

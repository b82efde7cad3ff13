using System.ComponentModel.Composition;
using System.Linq;
using Solvanex.Correction.Common;
using Solvanex.Correction.Noise.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Noise
{
    /// <summary>
    /// Scale restrictions provider for the Noise correction
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ScaleRestrictionMessageProvider : ScaleRestrictionMessageProviderBase
    {
        #region Properties

        /// <summary>
        /// Gets the restriction message
        /// </summary>
        public override string RestrictionMessage
        {
            // The text shown to the user comes from the localized resources.
            get { return Resources.NoiseCorrection; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Defines whether the scale has a restriction message
        /// </summary>
        /// <param name="scale">Scale value</param>
        /// <returns><value>True</value> if a restriction is applied at this rendering scale</returns>
        public override bool HasRestrictionMessage(uint scale)
        {
            // A missing controller or an item without the Active flag yields no message, so the
            // preview scale is only checked for an active source item; other state flags are
            // masked off.
            if (CurrentController != null && (CurrentController.SourceItemState & SourceItemState.HasSourceItem) == SourceItemState.HasSourceItem)
            {
                // Restricted on rendering scale > 0
                if (scale > 0)
                {
                    // The result follows the noise correction's own on/off setting, falling back
                    // to the default (false) when that value cannot be read.
                    return CurrentController.GetValueOrDefault<INoiseCorrection, bool>(c => c.Active);
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Override this method to define the correction type method for which the scale restriction should be handled
        /// </summary>
        /// <param name="correctionType">The correction type</param>
        /// <param name="propertyName">Name of the changed property</param>
        /// <param name="isUndoRedoTransaction">Is this change coming from an Undo Redo</param>
        protected override void ValueChanged(System.Type correctionType, string propertyName, bool isUndoRedoTransaction)
        {
            // Only the noise correction's Active property triggers a refresh, because it alone
            // decides whether the message is shown; undo and redo changes refresh the same way.
            if (correctionType == typeof(INoiseCorrection) && propertyName == "Active")
                OnRefreshNeeded();
        }

        #endregion
    }
}

#region

using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Vibrancy.View;
using Solvanex.Correction.Vibrancy.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Vibrancy;


#endregion

namespace Solvanex.Correction.Vibrancy.Plugin
{
    /// <summary>
    /// The class used to instanciate the palette on the rollup
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VibrancyCorrectionPlugin : CorrectionPluginBase<VibrancyPalette, VibrancyViewModel>
    {
        #region Identifier

        /// <summary>
        /// The unique identifier of the correction
        /// </summary>
        private readonly Guid identifier = new Guid("{58ED264A-9612-40E6-A49A-19A002506BA0}");

        #endregion

        /// <summary>
        /// The unique identifier for the correction that should be same as Action Id on PhotoInterface
        /// </summary>
        public override Guid UIIdentifier
        {
            // The same Guid is returned on every call; changing it detaches the correction from
            // the action it is tied to.
            get { return identifier; }
        }
        /// <summary>
        /// Ask a specific CorrectionType here in Common (in case of need of the Common)
        /// otherwise, should be Rendering
        /// </summary>
        public override CorrectionType CorrectionType
        {
            // Rendering is the type for corrections that need nothing from the Common type.
            get { return CorrectionType.Color; }
        }
        /// <summary>
        /// Get the Display String shown on the rollup
        /// </summary>
        public override string DisplayName
        {
            // The label comes from the resources, so it follows the resource culture rather than
            // being fixed text.
            get { return Properties.Resources.RollupLabel; }
        }

        /// <summary>
        /// Each palette gets its own view model (written: CorrectionPluginBase asks for it).
        /// </summary>
        protected override VibrancyViewModel GenerateViewModel()
        {
            return new VibrancyViewModel();
        }
    }
}

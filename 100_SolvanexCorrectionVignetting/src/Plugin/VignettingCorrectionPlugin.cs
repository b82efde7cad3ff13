/*
 * Registers the vignetting correction as a shared MEF part on top of the generic correction plugin
 * base. It supplies a fixed UI identifier, the Light correction category and a localised display
 * name, plus factories for the palette view model and the help text.
 */
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Vignetting.View;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Vignetting.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VignettingCorrectionPlugin : CorrectionPluginBase<VignettingPalette, ViewModel.VignettingViewModel>
    {
        /// <summary>
        /// Created once per plugin instance and returned unchanged by UIIdentifier.
        /// </summary>
        private readonly Guid identifier = new Guid("{E164AD98-2A32-4FAA-AAE7-851F625707D1}");

        #region ICorrectionPlugin implementation

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override LandeZa.OpticsPro.Interfaces.CorrectionType CorrectionType
        {
            get { return LandeZa.OpticsPro.Interfaces.CorrectionType.Light; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.VignettingLabel; }
        }

        /// <summary>
        /// Returns a new view model on each call.
        /// </summary>
        protected override ViewModel.VignettingViewModel GenerateViewModel()
        {
            return new ViewModel.VignettingViewModel();
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.VignettingHelp);
        }

        #endregion
    }
}

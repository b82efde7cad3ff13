/*
 * Registers the tone curve palette with the correction framework as a MEF part. It gives the
 * palette a fixed identifier, the Light category and a localized label, and supplies factories for
 * its view model and help content.
 */
namespace Solvanex.Correction.ToneCurve.Plugin
{
    using System;
    using System.ComponentModel.Composition;
    using LandeZa.OpticsPro.Interfaces;
    using Solvanex.Correction.ToneCurve.View;
    using Solvanex.Correction.Common.Plugin;
    using Solvanex.Correction.ToneCurve.Properties;
    using Solvanex.Correction.ToneCurve.ViewModel;
    using Solvanex.Correction.Common.ViewModel;

    /// <summary>
    /// The Shared creation policy makes the composition container hand out a single instance to
    /// every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VibrancyCorrectionPlugin : CorrectionPluginBase<ToneCurvePalette, ToneCurveViewModel>
    {
        private readonly Guid identifier = new Guid("{C45BF8FE-77BE-4881-9AAD-E2F0B537D3F5}");
        public override Guid UIIdentifier
        {
            get
            {
                return this.identifier;
            }
        }

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Light;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.ToneCurveLabel;
            }
        }

        /// <summary>
        /// Returns a new ToneCurveViewModel on each call, so no state carries over from an earlier
        /// one.
        /// </summary>
        protected override ToneCurveViewModel GenerateViewModel()
        {
            return new ToneCurveViewModel();
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.ToneCurveHelp);
        }
    }
}

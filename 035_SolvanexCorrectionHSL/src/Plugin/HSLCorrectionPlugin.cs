/*
 * Describes the HSL correction as a shared MEF plugin that pairs the HSLPalette view with
 * HSLViewModel. It reports a fixed UI identifier, a localized display name and the Color
 * correction type. When the base class asks, it builds a new view model and a help view model
 * holding the HSLHelp text.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.HSL.Properties;
using Solvanex.Correction.HSL.View;
using Solvanex.Correction.HSL.ViewModel;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.HSL.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HSLCorrectionPlugin : CorrectionPluginBase<HSLPalette, HSLViewModel>
    {
        private readonly Guid identifier = new Guid("{8747FB46-8F6B-49C4-AEE5-CD41A5B863B8}");

        public override Guid UIIdentifier
        {
            get { return this.identifier; }
        }

        public override String DisplayName
        {
            get { return Resources.HSL; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Color; }
        }

        protected override HSLViewModel GenerateViewModel()
        {
            return new HSLViewModel();
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.HSLHelp);
        }
    }
}

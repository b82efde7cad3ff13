/*
 * Registers the selective tonal palette as a shared plugin part. It supplies a fixed UI
 * identifier, a display name from resources and the Light correction type, and it builds the
 * palette view model and help view model that the base class pairs with
 * SelectiveTonalControlPalette.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.SelectiveTonalControl.View;
using Solvanex.Correction.SelectiveTonalControl.ViewModel;

namespace Solvanex.Correction.SelectiveTonalControl.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SelectiveTonalControlCorrectionPlugin : CorrectionPluginBase<SelectiveTonalControlPalette, SelectiveTonalControlPaletteViewModel>
    {
        /// <summary>
        /// A constant value, so UIIdentifier returns the same Guid on every call.
        /// </summary>
        readonly Guid identifier = new Guid("{43F9FB1A-C645-4A3D-8541-95BE8EEE1B36}");

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.ModuleDescription; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Light; }
        }

        protected override SelectiveTonalControlPaletteViewModel GenerateViewModel()
        {
            return new SelectiveTonalControlPaletteViewModel();
        }

        /// <summary>
        /// The help text comes from the SelectiveToneHelp resource string.
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Solvanex.Correction.SelectiveTonalControl.Properties.Resources.SelectiveToneHelp);
        }
    }
}

/*
 * Registers the hilite recovery correction as a shared plugin that pairs HiliteRecoveryPalette
 * with HiliteRecoveryViewModel under the Light correction type. It supplies a fixed GUID as the UI
 * identifier, the localized rollup label as the display name, and a new view model each time the
 * base class asks for one.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.HiliteRecovery.View;
using Solvanex.Correction.HiliteRecovery.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.HiliteRecovery.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HiliteRecoveryPlugin : CorrectionPluginBase<HiliteRecoveryPalette, HiliteRecoveryViewModel>
    {
        /// <summary>
        /// Kept constant so the palette keeps the same identity; changing it makes the UI see a
        /// different correction.
        /// </summary>
        private readonly Guid identifier = new Guid("{5C7C9FC0-7FD2-4CCB-B81B-70BC4C6B1745}");

        public override Guid UIIdentifier
        {
            get
            {
                return this.identifier;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Properties.Resources.RollupLabel;
            }
        }

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Light;
            }
        }

        /// <summary>
        /// Returns a fresh instance on every call; the controller is attached to it afterwards
        /// through ControllerInitialized.
        /// </summary>
        protected override HiliteRecoveryViewModel GenerateViewModel()
        {
            return new HiliteRecoveryViewModel();
        }
    }
}

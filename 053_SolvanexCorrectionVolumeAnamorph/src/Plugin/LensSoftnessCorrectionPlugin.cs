/*
 * Declares a shared composable correction plugin that pairs the volume anamorphosis palette with
 * its view model, reporting a fixed UI identifier, a resource-based display name and the geometry
 * correction type.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.VolumeAnamorphosis.View;
using Solvanex.Correction.VolumeAnamorphosis.ViewModel;
using Solvanex.Correction.VolumeAnamorphosis.Properties;

namespace Solvanex.Correction.VolumeAnamorphosis.Plugin
{
    /// <summary>
    /// With a Shared policy, the MEF container gives one instance to every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LensSoftnessCorrectionPlugin : CorrectionPluginBase<VolumeAnamorphosisPalette, VolumeAnamorphosisPaletteViewModel>
    {
        /// <summary>
        /// A constant GUID, so the UI identifier stays the same across calls and runs.
        /// </summary>
        private readonly Guid identifier = new Guid("{D78C5B22-AE79-4367-8C7A-D905C477DB78}");
        public override Guid UIIdentifier { get { return identifier; } }

        public override string DisplayName { get { return Resources.ModuleDescription; } }

        public override CorrectionType CorrectionType { get { return CorrectionType.Geometry; } }

        /// <summary>
        /// Each call builds a fresh view model; this class keeps no reference to it.
        /// </summary>
        protected override VolumeAnamorphosisPaletteViewModel GenerateViewModel()
        {
            return new VolumeAnamorphosisPaletteViewModel();
        }
    }
}

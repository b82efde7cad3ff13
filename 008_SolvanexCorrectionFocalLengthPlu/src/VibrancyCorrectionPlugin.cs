/*
 * Registers a focal-length correction with the plugin host, pairing the focal-length palette view
 * with its view model and supplying a fixed UI identifier and localized label.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using ResourcesFocalLength = Solvanex.Correction.FocalLength.Properties.Resources;

namespace Solvanex.Correction.FocalLength.Plugin
{
    /// <summary>
    /// Shared creation makes the MEF container give one instance to every importer.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VibrancyCorrectionPlugin : CorrectionPluginBase<View.FocalLengthPalette, ViewModel.FocalLengthViewModel>
    {
        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.FocalLength; }
        }

        public override string DisplayName
        {
            get { return ResourcesFocalLength.RollupLabel; }
        }

        #region Private members

        /// <summary>
        /// A constant, so the UI identifier stays the same across runs.
        /// </summary>
        private readonly Guid identifier = new Guid("{CDF9F38C-1BE1-4625-966A-BC46D2C1E286}");

        #endregion
    }
}

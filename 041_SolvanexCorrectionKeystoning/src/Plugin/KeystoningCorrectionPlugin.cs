/*
 * Registers the keystoning correction as a plugin that pairs the KeystoningPalette view with the
 * KeystoningViewModel through CorrectionPluginBase. It reports to the host a fixed GUID as its UI
 * identifier, a localized label from resources as its name, and Geometry as its correction
 * category.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Keystoning.View;
using Solvanex.Correction.Keystoning.ViewModel;
using Solvanex.Correction.Keystoning.Properties;

namespace Solvanex.Correction.Keystoning.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class KeystoningCorrectionPlugin : CorrectionPluginBase<KeystoningPalette, KeystoningViewModel>
    {
        /// <summary>
        /// A fixed value, so the UI identifier is the same for every instance and every run.
        /// </summary>
        private readonly Guid identifier = new Guid("{64F41567-AE14-40A2-922F-5D86FD1BCA14}");

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.RollupLabel;
            }
        }

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Geometry;
            }
        }
    }
}

/*
 * Bundle variant of the OpticsPro feature. It reuses the base's product data and edition logic,
 * formats its name and version from the OpticsProVPBundle resource with DisplayVersion as the
 * argument, and claims only codes that start with "0073".
 */
using System;
using System.ComponentModel.Composition;
using LandeZaActivation;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.UI;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Feature
{

    [ExportModuleType("OpticsProVPBundleFeature", typeof(IFeature))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpticsProVPBundleFeature : OpticsProFeatureBase
    {
        [ImportingConstructor]
        public OpticsProVPBundleFeature(IActivationService activationService)
            : base(activationService)
        {
        }

        internal OpticsProVPBundleFeature(IOpticsProActivation activation, IActivationService activationService)
            : base(activation, activationService)
        {
        }

        public override string DisplayNameAndVersion
        {
            get
            {
                return string.Format(Activation.Properties.Resources.OpticsProVPBundle, DisplayVersion);
            }
        }

        public override bool IsActivationCodePrefixValid(string activationCode)
        {
            // Null is rejected without throwing. Because the standard feature rejects this prefix,
            // a non-empty code is claimed by at most one of the two features.
            return activationCode != null && activationCode.StartsWith("0073");
        }
    }
}

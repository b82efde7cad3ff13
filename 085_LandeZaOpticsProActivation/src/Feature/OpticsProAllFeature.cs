/*
 * Combines the standard OpticsPro feature and the OpticsPro bundle feature into one composite,
 * giving both to AllFeatureBase and passing the standard one again as the base's third argument.
 * The name and version shown to the user follow whichever member GetFeatureFromActivationCode
 * finds for the current code, falling back to the standard feature when none is found. Activation
 * state and edition always come from the standard feature.
 */
using System;
using System.ComponentModel.Composition;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.UI;

namespace LandeZa.OpticsPro.Activation.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpticsProAllFeature : AllFeatureBase<OpticsProFeatureBase, OpticsProFeatureBase>, IOpticsProFeature
    {
        private readonly OpticsProFeatureBase opticsProFeature;

        /// <summary>
        /// Both members are imported by contract name, matching the names that OpticsProFeature and
        /// OpticsProVPBundleFeature export under.
        /// </summary>
        [ImportingConstructor]
        public OpticsProAllFeature(IActivationService activationService, [Import("OpticsProFeature", typeof(ITestableFeature))]OpticsProFeatureBase opticsProFeature, [Import("OpticsProVPBundleFeature", typeof(IFeature))]OpticsProFeatureBase opticsProVPBundleFeature)
            : base(activationService, new[] { opticsProFeature, opticsProVPBundleFeature }, opticsProFeature)
        {
            if (opticsProFeature == null)
            {
                throw new ArgumentNullException("opticsProFeature");
            }
            this.opticsProFeature = opticsProFeature;
        }

        public override string DisplayName
        {
            get
            {
                // ActivationCode is the override below, so the lookup uses the standard feature's
                // code whenever it has one.
                var feature = GetFeatureFromActivationCode(ActivationCode);
                return feature == null ? opticsProFeature.DisplayName : feature.DisplayName;
            }
        }

        public override string DisplayNameAndVersion
        {
            get
            {
                var feature = GetFeatureFromActivationCode(ActivationCode);
                return feature == null ? opticsProFeature.DisplayNameAndVersion : feature.DisplayNameAndVersion;
            }
        }

        #region IOpticsProFeature Members

        public override string ActivationCode
        {
            get
            {
                // A null or empty code on the standard feature falls back to the base class's
                // code.
                return string.IsNullOrEmpty(opticsProFeature.ActivationCode) ? base.ActivationCode : opticsProFeature.ActivationCode;
            }
        }

        public override bool IsActivated
        {
            get
            {
                return opticsProFeature.IsActivated;
            }
        }

        public Interfaces.Edition Edition
        {
            get
            {
                return opticsProFeature.Edition;
            }
        }

        #endregion
		
        public override bool ShowStartDemoDialog(IntPtr ownerHandle)
        {
            ITestableFeatureUI ui = new ActivationUI();

            // When the SkipDemoDialog setting is on, the dialog is skipped and true is returned;
            // otherwise the answer of a new ActivationUI dialog, created on each call, is
            // returned.
            return Properties.Settings.Default.SkipDemoDialog || ui.ShowStartDemoDialog(this, ownerHandle);
        }

    }
}

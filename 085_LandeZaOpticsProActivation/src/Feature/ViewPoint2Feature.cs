/*
 * ViewPoint feature for version 2, backed by the ViewPoint2Activation singleton and built on
 * FeatureBase with ViewPointActivationUI, where ViewPoint1Feature uses ActivationUI. It is
 * exported under both IViewPointFeature and IViewPoint2Feature. It therefore appears in every
 * imported list of ViewPoint versions and is also the single feature that ViewPointAllFeature and
 * ViewPointDemoFeaturesSplashContent import through the second contract.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Activation.UI.ViewPoint;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Feature
{
    [ExportModuleType("ViewPoint2Feature", typeof(IViewPointFeature))]
    [ExportModuleType("ViewPoint2Feature", typeof(IViewPoint2Feature))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal sealed class ViewPoint2Feature : FeatureBase<ViewPointActivationUI>, IViewPoint2Feature
    {
        [ImportingConstructor]
        public ViewPoint2Feature(IActivationService activationService)
            : base(ViewPoint2Activation.Instance, activationService)
        {
        }

        internal ViewPoint2Feature(ViewPoint2Activation activation, IActivationService activationService)
            : base(activation, activationService)
        {
        }

        public override string DisplayName { get { return Resources.LandeZaViewPointDisplayName; } }

        public override Version Version { get { return new Version(2, 0); } }

        #region IActivableFeature Implementation

        public bool IsActivationCodePrefixValid(string activationCode)
        {
            string product = GetProductCode(activationCode);
            int version = GetProductVersion(activationCode);

            // Accepts only codes whose product code is the ViewPointProductCode resource and whose
            // encoded version is 2.
            return product == Resources.ViewPointProductCode && version == 2;
        }

        #endregion
    }
}

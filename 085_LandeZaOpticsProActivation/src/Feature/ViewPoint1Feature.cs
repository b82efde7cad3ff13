/*
 * ViewPoint feature for version 1, exported among the IViewPointFeature parts and backed by the
 * ViewPoint1Activation singleton unless the internal constructor supplies another activation.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Activation.UI;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Feature
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType("ViewPoint1Feature", typeof(IViewPointFeature))]
    internal sealed class ViewPoint1Feature : FeatureBase<ActivationUI>,  IViewPointFeature
    {

        [ImportingConstructor]
        public ViewPoint1Feature(IActivationService activationService)
            : base(ViewPoint1Activation.Instance, activationService)
        {
        }

        internal ViewPoint1Feature(ViewPoint1Activation viewPoint1Activation, IActivationService activationService)
            : base(viewPoint1Activation, activationService)
        {
        }

        public override string DisplayName { get { return Resources.LandeZaViewPointDisplayName; } }

        /// <summary>
        /// This fixed 1.0 is the value GetHighestActivatedFeature sorts on, so ViewPoint2Feature's
        /// 2.0 ranks ahead of it.
        /// </summary>
        public override Version Version { get { return new Version(1, 0); } }

        #region IViewPointFeature Implementation

        public bool IsActivationCodePrefixValid(string activationCode)
        {
            string product = GetProductCode(activationCode);
            int version = GetProductVersion(activationCode);

            // A code belongs here only when its product code equals the ViewPointProductCode
            // resource and its encoded version is 0; ViewPoint2Feature uses the same product code
            // with version 2.
            return product == Resources.ViewPointProductCode && version == 0;
        }

        #endregion

    }
}

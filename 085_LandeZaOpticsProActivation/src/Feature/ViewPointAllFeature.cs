/*
 * Composite ViewPoint feature built from every exported IViewPointFeature plus the
 * IViewPoint2Feature, which the base also receives on its own. Its display name follows the member
 * that matches the current activation code and falls back to the ViewPoint resource name.
 * Activation and demo state are read through the base's TestableFeature.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Activation.Feature
{
    [ExportModuleType]
    [ExportModuleType("ViewPointAllFeature", typeof(IActivableFeature))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ViewPointAllFeature : AllFeatureBase<IViewPointFeature, IViewPoint2Feature>
    {
        [ImportingConstructor]
        public ViewPointAllFeature(IActivationService activationService, [ImportMany]IEnumerable<IViewPointFeature> viewPointFeatures, IViewPoint2Feature viewPoint2Feature)
            : base(activationService, viewPointFeatures, viewPoint2Feature)
        {
            if (viewPoint2Feature == null)
            {
                throw new ArgumentNullException("viewPoint2Feature");
            }
        }

        public override string DisplayName
        {
            get
            {
                var feature = GetFeatureFromActivationCode(ActivationCode);
                return feature == null ? Resources.LandeZaViewPointDisplayName : feature.DisplayName;
            }
        }

        public override bool IsActivated
        {
            get
            {
                return TestableFeature.IsActivated;
            }
        }

        #region ITestableFeature members

        public string DemoDisplayName
        {
            get
            {
                // Example: a TestableFeature with Version 2.0 yields its DisplayName, a space and
                // "2".
                return string.Format("{0} {1}", TestableFeature.DisplayName, TestableFeature.Version.Major);
            }
        }

        public bool CanLaunchDemo
        {
            get
            {
                // A demo can be offered only when the feature is not yet valid, the clock check
                // passes, and no demo is already running.
                return !TestableFeature.IsValid && TestableFeature.IsClockValid && !TestableFeature.IsDemo;
            }
        }
        #endregion
    }
}

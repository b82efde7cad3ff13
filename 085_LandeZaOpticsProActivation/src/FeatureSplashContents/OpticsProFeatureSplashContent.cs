/*
 * Splash entry for OpticsPro itself, exported under the name OpticsPro with Order 0. It shows the
 * product name and internal version from the product description in place of the feature's own
 * name, and exposes IsValid. Its status line has two parts separated by "  |  ": the activation
 * code and edition label when activated, or the remaining demo time and the demo label during a
 * demo.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [ExportModuleType("OpticsPro", typeof(ISplashScreenContent))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class OpticsProFeatureSplashContent : FeatureSplashContentBase<IOpticsProFeature>, IOpticsProFeatureSplashScreenContent
    {
        private readonly IDopProductDescription dopProductDescription;

        private const int OrderValue = 0;

        [ImportingConstructor]
        public OpticsProFeatureSplashContent(IOpticsProFeature feature, IDopProductDescription dopProductDescription)
            : base (feature)
        {
            if (dopProductDescription == null)
            {
                throw new ArgumentNullException("dopProductDescription");
            }

            this.dopProductDescription = dopProductDescription;
        }

        public override string DisplayName
        {
            get
            {
                return dopProductDescription.ProductNameAndInternalVersion;
            }
        }

        public override int Order
        {
            get
            {
                return OrderValue;
            }
        }

        #region IOpticsProFeatureSplashScreenContent Members

        public bool IsValid
        {
            get
            {
                // True when the clock check passes and the product is either activated or not
                // expired; an activated product counts as valid even if IsExpired is also true.
                return (Feature.IsActivated || !Feature.IsExpired) && Feature.IsClockValid;
            }
        }

        public override string Description
        {
            get
            {
                if(!Feature.IsClockValid)
                {
                    return Resources.ClockTampering_InvalidLicense;
                }

                if (Feature.IsActivated)
                {
                    // The result is the activation code, two spaces, a bar, two spaces, then
                    // Variation. An edition of None leaves the part after the bar empty, because
                    // string.Format prints a null argument as nothing.
                    return string.Format("{0}  |  {1}", Feature.ActivationCode, Variation);
                }

                if (Feature != null && Feature.IsDemo)
                {
                    if (Feature.IsExpired)
                    {
                        // Unlike the base class, the expired message here is upper-cased and
                        // carries no demo label.
                        return Resources.DemoExpired.ToUpperInvariant();
                    }

                    string message;

                    // More than one day takes the plural resource; any smaller count takes the
                    // singular one.
                    if (Feature.RemainingDays > 1)
                    {
                        message = string.Format(Resources.DemoRemainingDays, Feature.RemainingDays);
                    }
                    else
                    {
                        message = string.Format(Resources.DemoRemainingDay, Feature.RemainingDays);
                    }

                    return string.Format("{0}  |  {1}", message, Resources.ProductVariation_Demo);
                }

                return null;
            }
        }

        #endregion

        private string Variation
        {
            get
            {
                if(!Feature.IsClockValid)
                {
                    return Resources.ClockTampering_InvalidLicense;
                }
                // Demo is tested before edition, so a demo reports the demo label whatever edition
                // the activation data gives; Elite is tested before Essential.
                if (Feature.IsDemo)
                {
                    return Resources.ProductVariation_Demo;
                }

                if (Feature.Edition == Interfaces.Edition.Elite)
                {
                    return Resources.ProductVariation_Elite;
                }

                if (Feature.Edition == Interfaces.Edition.Essential)
                {
                    return Resources.ProductVariation_Essential;
                }

                return null;
            }
        }
    }
}

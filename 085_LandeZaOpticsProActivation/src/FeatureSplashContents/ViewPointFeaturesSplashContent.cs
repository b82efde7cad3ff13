/*
 * Splash entry for ViewPoint, with Order 105. It picks the newest activated IViewPointFeature, or
 * else the newest one overall, and is visible only if that feature is activated.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewPointFeaturesSplashContent : FeatureSplashContentBase<IViewPointFeature>
    {
        private const int OrderValue = 105;

        /// <summary>
        /// Between ViewPoint1Feature at 1.0 and ViewPoint2Feature at 2.0, with neither activated,
        /// 2.0 is picked and the entry stays hidden.
        /// </summary>
        [ImportingConstructor]
        public ViewPointFeaturesSplashContent([ImportMany]IEnumerable<IViewPointFeature> viewPointFeatures)
            : base(GetHighestActivatedFeature(viewPointFeatures))
        {

        }

        public override int Order
        {
            get
            {
                return OrderValue;
            }
        }

        public override bool Visible
        {
            get
            {
                return Feature.IsActivated;
            }
        }
    }
}

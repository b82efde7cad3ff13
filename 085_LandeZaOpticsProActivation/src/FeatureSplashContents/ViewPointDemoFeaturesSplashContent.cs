/*
 * Splash entry for the version 2 ViewPoint feature, with Order 100, that is visible only while
 * that feature runs as a demo; the activated state is shown by ViewPointFeaturesSplashContent
 * instead.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewPointDemoFeaturesSplashContent : FeatureSplashContentBase<IViewPoint2Feature>
    {
        private const int OrderValue = 100;

        [ImportingConstructor]
        public ViewPointDemoFeaturesSplashContent(IViewPoint2Feature viewPoint2Feature)
            : base(viewPoint2Feature)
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
                return this.Feature.IsDemo;
            }
        }
    }
}

/*
 * Splash entry for FilmPack, with Order 10. It shows the newest activated IFilmPackFeature, or the
 * newest one when none is activated, and is visible only if the chosen feature is activated.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FilmPackFeaturesSplashContent : FeatureSplashContentBase<IFilmPackFeature>
    {
        private const int OrderValue = 10;

        /// <summary>
        /// The choice of feature is made once, here; an empty import list makes construction throw.
        /// </summary>
        [ImportingConstructor]
        public FilmPackFeaturesSplashContent([ImportMany]IEnumerable<IFilmPackFeature> features)
            : base(GetHighestActivatedFeature(features))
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

/*
 * Splash entry for the FilmPack 5 feature, with an Order value of 5, that is visible only while
 * that feature runs as a demo.
 */
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    /// <summary>
    /// NonShared creation gives each import its own instance, and so its own Reloaded subscription.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FilmPackDemoFeaturesSplashContent : FeatureSplashContentBase<IFilmPack5Feature>
    {
        private const int OrderValue = 5;

        [ImportingConstructor]
		public FilmPackDemoFeaturesSplashContent(IFilmPack5Feature filmPack5Feature)
            : base(filmPack5Feature)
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

/*
 * Registers a shared splash-screen entry for the feature keyed "FilmPack2Feature", placed at order
 * 10, after the first pack (5) and before the third (15), and shown only while activated.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Activation.Interfaces;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmPack2FeatureSplashContent : FeatureSplashContentBase<IFilmPackFeature>
    {
        public FilmPack2FeatureSplashContent() : base("FilmPack2Feature")
        {
        }

        public override int Order
        {
            get { return 10; }
        }

        public override bool Visible
        {
            get { return Feature.IsActivated; }
        }
    }
}

/*
 * Registers a shared splash-screen entry for the feature keyed "FilmPack1Feature", placed at order
 * 5 and shown only while that film pack feature reports itself activated.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Activation.Interfaces;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmPack1FeatureSplashContent : FeatureSplashContentBase<IFilmPackFeature>
    {
        public FilmPack1FeatureSplashContent() : base("FilmPack1Feature")
        {
        }

        public override int Order
        {
            get { return 5; }
        }

        public override bool Visible
        {
            get { return Feature.IsActivated; }
        }
    }
}

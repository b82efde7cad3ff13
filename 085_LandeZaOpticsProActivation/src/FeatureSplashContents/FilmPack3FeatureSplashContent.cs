/*
 * Registers a shared splash-screen entry for the feature keyed "FilmPack3Feature", placed at order
 * 15, whose caption also names the licensed edition.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Activation.Interfaces;

using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.FeatureSplashContents
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilmPack3FeatureSplashContent : FeatureSplashContentBase<IFilmPack3Feature>
    {
        public FilmPack3FeatureSplashContent() : base("FilmPack3Feature")
        {
        }

        public override int Order
        {
            get { return 15; }
        }

        public override string DisplayName
        {
            // Joins name-and-version and edition with one space, e.g. the name and version
            // followed by " Essential".
            get { return string.Format("{0} {1}", Feature.DisplayNameAndVersion, Feature.Edition); }
        }

        public override bool Visible
        {
            // Unlike the first two packs, a running demo also makes this entry visible.
            get { return Feature.IsActivated || Feature.IsDemo; }
        }
    }
}

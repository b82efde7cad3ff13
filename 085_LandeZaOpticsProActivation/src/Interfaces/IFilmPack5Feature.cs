using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    [ExportModuleType]
    public interface IFilmPack5Feature : IFilmPackFeature, IActivableFeature, IUpgradableFeature,
            ITestableFeature, ISegmentedFeature
    {
        /// <summary>
        /// Hides the inherited DemoEdition with a settable one of type Edition.
        /// </summary>
        new Edition DemoEdition { get; set; }

        ///<summary>
        ///Changes the demo edition and reload the feature. Calling this method should fire the Reloaded event.
        ///</summary> 
        void ChangeDemoEditionAndReload( Edition newEdition );

        /// <summary>
        /// Toggles demo edition.
        /// </summary>
        void SwitchDemoEditionAndReload();
    }
}

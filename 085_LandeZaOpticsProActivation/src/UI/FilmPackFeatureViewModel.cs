/*
 * Wraps a film pack feature for display in a menu, exposing its activation state and display texts
 * and carrying a menu entry type that defaults to Activable.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.LocalizationHelpers;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.Activation.UI
{
    public class FilmPackFeatureViewModel : ViewModelBase
    {
        public FilmPackFeatureViewModel(IFilmPackFeature newFeature,
         FilmPackMenuEntryType menuEntryType=FilmPackMenuEntryType.Activable)
        {
            Feature = newFeature;
            MenuEntryType = menuEntryType;
        }

        public IFilmPackFeature Feature { get; private set; }

        public bool IsActivated
        {
            get { return Feature.IsActivated; }
        }

        public string DisplayName
        {
            get { return Feature.DisplayNameAndVersion; }
        }
        /// <summary>
        /// Return infos about the feature. If activated, send edition of activated feature,
        /// or the edition of the demo if the feature isn't yet activated
        /// </summary>
        public string DisplayNameAndEdition
        {
            get
            {
                // A null feature yields an empty string.
                if (Feature == null)
                {
                    return string.Empty;
                }
                var baseName = Feature.DisplayNameAndVersion;
                var edition = string.Empty;
                // Only the third pack adds an edition: its licensed edition when activated,
                // otherwise its demo edition during a demo, otherwise nothing; e.g. an activated
                // Essential third pack gives the name and version followed by " Essential".
                if (Feature is IFilmPack3Feature)
                {
                    if (Feature.IsActivated)
                    {
                        edition = ((IFilmPack3Feature) Feature).Edition.ToString();
                    }
                    else if (((IFilmPack3Feature) Feature).IsDemo)
                    {
                        edition = ((IFilmPack3Feature) Feature).DemoEdition.ToString();
                    }
                }
                var returnString = string.IsNullOrEmpty(edition) ? baseName : string.Format("{0} {1}", baseName, edition);

                return returnString;
            }
        }

        
        public string UpgradeToEdition
        {
            get
            {
                // Other packs have no upgrade target; the third pack always targets Expert,
                // appended to its name and version.
                if (!(Feature is IFilmPack3Feature))
                {
                    return string.Empty;
                }
                return string.Format("{0} {1}", Feature.DisplayNameAndVersion,
                                     LandeZaActivation.FilmPack3Edition.Expert);
            }
        }

        public FilmPackMenuEntryType MenuEntryType { get; set; }

    }
}

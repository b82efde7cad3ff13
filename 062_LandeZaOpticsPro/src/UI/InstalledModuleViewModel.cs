/*
 * Holds read-only display data for one installed module: its description, its id and whether it is
 * loaded.
 */
namespace LandeZa.OpticsPro.UI {
    using LandeZa.OpticsPro.Properties;
    using PelveNex.ViewModel;

    public class InstalledModuleViewModel : ViewModelBase {
        public InstalledModuleViewModel(string description, bool isLoaded, string cafId) {
            Description = description;
            IsLoaded = isLoaded;
            Id = cafId;
        }

        public string Description { get; private set; }

        /// <summary>
        /// A loaded module shows No for deletion, while an unloaded one shows Yes.
        /// </summary>
        public string CanDeleteLabel { get { return IsLoaded ? Resources.No : Resources.Yes; } }

        public bool IsLoaded { get; private set; }

        public string Id { get; private set; }
    }
}

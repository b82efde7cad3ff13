using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solvanex.CafManagement;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.Controls;
using Solvanex.UI.DialogBox;
using LandeZa.OpticsPro.OctopusClient;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.DataBinding.Extensions;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Logique d'interaction pour InstalledModules.xaml
    /// </summary>
    public partial class InstalledModules : DopWindow
    {
        readonly ObservableCollection<InstalledModuleViewModel> installedModulesCollection;
        readonly IProfilesManager profilesManager;
        readonly IProfilesDownloader profilesDownloader;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstalledModules"/> class.
        /// </summary>
        ///
        /// <param name="profilesManager">Object to manage profiles </param>
        /// <param name="profilesDownloader">Object to manage profiles download http server</param>
        public InstalledModules([NotNull] IProfilesManager profilesManager, [NotNull] IProfilesDownloader profilesDownloader)
        {
            this.installedModulesCollection = new ObservableCollection<InstalledModuleViewModel>();
            this.profilesManager = profilesManager;
            this.profilesDownloader = profilesDownloader;

            // The collection must be assigned before this call, because the XAML binds ItemsSource
            // to InstalledModulesCollection on a DataContext of the window itself.
            this.InitializeComponent();

            // This runs after InitializeComponent so that the list view already exists and the
            // collection it binds to is already filled.
            this.OnUpdateListview();

            // SorterFieldName starts as null, so this call sets Ascending on Description. That
            // matches the ColHeaderSortedUp template the XAML gives the column at startup.
            this.UpdateSorter(PropertyChangedExtension.GetPropertyNameFromExpression<InstalledModuleViewModel>(x => x.Description));
        }

        /// <summary>
        /// Gets the correction modules collection.
        /// </summary>
        public ObservableCollection<InstalledModuleViewModel> InstalledModulesCollection
        {
            get
            {
                return this.installedModulesCollection;
            }
        }

        /// <summary>
        /// Gets or sets the sorter field name.
        /// </summary>
        public string SorterFieldName { get; set; }

        /// <summary>
        /// Gets or sets the sort direction.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// When strated, we have to refresh the listview
        /// </summary>
        private void OnUpdateListview()
        {
            // get all the configurations
            var allConfigurations = this.profilesManager.AllowedProfiles.ToList();

            // add the modules which are out of date.
            foreach (var outOfDateProfile in this.profilesManager.OutOfDateProfiles)
            {
                // Out-of-date profiles are matched by NumericId. When a profile is in both sets,
                // the allowed entry is the one listed.
                if (!allConfigurations.Any(x => x.NumericId == outOfDateProfile.NumericId))
                {
                    allConfigurations.Add(outOfDateProfile);
                }
            }

            // clean the collection
            this.installedModulesCollection.Clear();

            foreach (var profile in allConfigurations)
            {
                // try get the description from the server, otherwise keep the default description
                var correctionConfiguration = this.profilesDownloader.AvailableCafs.FirstOrDefault(x => x.IsSame(profile.Id));
                // The server description wins when the downloader knows the CAF. Otherwise the
                // profile's own description is shown.
                string description = correctionConfiguration == null ? profile.Description : correctionConfiguration.Description;

                // insert the packages
                this.installedModulesCollection.Add(new InstalledModuleViewModel(description, profile.IsLoaded, profile.Id));
            }
        }

        /// <summary>
        /// Handles the Click event of the Install button.
        /// </summary>
        private void OnInstall(object sender, RoutedEventArgs e)
        {
            // The window closes first, so the installer dialog opens on its own and this list is
            // not left showing stale content.
            this.Close();
            this.StartDownloader();
        }

        /// <summary>
        /// Handles the Click event of the RemoveInstalledModule control.
        /// </summary>
        private void _OnRemoveInstalledModule(object sender, RoutedEventArgs e)
        {
            string dialogTitle;
            string dialogMessage;
            if (this.CanRemove())
            {
                dialogTitle = LandeZa.OpticsPro.Properties.Resources.RemoveOpticsModulesTitle;
                dialogMessage = LandeZa.OpticsPro.Properties.Resources.RemoveOpticsModulesMessage;
            }
            else
            {
                dialogTitle = LandeZa.OpticsPro.Properties.Resources.RemoveOpticsModuleTitle;
                dialogMessage = LandeZa.OpticsPro.Properties.Resources.RemoveOpticsModuleMessage;
            }

            if (LandeZaMessageBox.Show(dialogMessage, dialogTitle, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes) != LandeZaMessageBoxResult.Yes)
            {
                return;
            }

            // get all the selected profiles
            var selectedProfiles = new List<IProfile>();
            foreach (var item in this.InstalledModuleListView.SelectedItems)
            {
                // remove only the modules which aren't use
                var selectedItem = item as InstalledModuleViewModel;
                // Loaded modules are never deleted, even when they are part of the selection.
                if (selectedItem != null && !selectedItem.IsLoaded)
                {
                    try
                    {
                        var profile = this.GetProfileById(selectedItem);

                        // A profile whose file is already missing is still removed from the
                        // manager, which drops the stale entry.
                        if (File.Exists(profile.FilePath))
                        {
                            File.Delete(profile.FilePath);
                            // If the file survives the delete, the profile stays registered with
                            // the manager, so the list keeps matching what is on disk.
                            if (File.Exists(profile.FilePath))
                            {
                                continue;
                            }
                        }

                        // Any exception while looking up or deleting a profile skips only that
                        // item. The other selected modules are still processed.
                        selectedProfiles.Add(profile);
                    }
                    catch
                    {
                    }
                }
            }

            // remove this profiles from profilesmanager
            this.profilesManager.RemoveProfiles(selectedProfiles, false);

            // The list is rebuilt from the manager, so removed modules disappear and failed ones
            // remain.
            this.OnUpdateListview();
        }

        /// <summary>
        /// Gets the profile by id.
        /// </summary>
        private IProfile GetProfileById(InstalledModuleViewModel viewModel)
        {
            // Lookup order mirrors OnUpdateListview: allowed profiles first, then out-of-date
            // ones. Matching here is by Id, not NumericId.
            var profile = this.profilesManager.AllowedProfiles.FirstOrDefault(x => x.Id == viewModel.Id);
            if (profile == null)
            {
                profile = this.profilesManager.OutOfDateProfiles.FirstOrDefault(x => x.Id == viewModel.Id);
            }

            return profile;
        }

        /// <summary>
        /// Starts the downloader.
        /// </summary>
        private void StartDownloader()
        {
            var moduleInstaller = ModuleInstaller.BuildModuleInstaller(null, null, null, CafInstallOrigin.SoftwareDownloads);
            // When the installer cannot be built, nothing is shown. This window has already
            // closed.
            if (moduleInstaller != null)
            {
                moduleInstaller.ShowDialog();
            }
        }

        /// <summary>
        /// Handles the Click event of the Close control.
        /// </summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Ables or disables the remove button based on the selected profile.
        /// </summary>
        private bool CanRemove()
        {
            // A SelectedIndex of -1 means nothing is selected, so removal is disabled.
            if (this.InstalledModuleListView.SelectedIndex == -1)
            {
                return false;
            }

            // Removal is offered when at least one selected module is not loaded, even if other
            // selected modules are loaded.
            return this.InstalledModuleListView.SelectedItems.OfType<InstalledModuleViewModel>().Any(x => x != null && !x.IsLoaded);
        }

        /// <summary>
        /// It ables or disables the remove button based on the selected profile.
        /// </summary>
        private void _OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.btnRemove.IsEnabled = this.CanRemove();
        }

        /// <summary>
        /// Sorts the list by the clicked column header and updates the header templates.
        /// </summary>
        private void InstalledModulesHeaderClick(object sender, RoutedEventArgs e)
        {
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked == null || headerClicked.Column == null)
            {
                return;
            }

            // A column without a Binding as its DisplayMemberBinding gives an empty header name,
            // and the sort then uses an empty property path.
            string header = string.Empty;
            var dataBinding = headerClicked.Column.DisplayMemberBinding as System.Windows.Data.Binding;
            if (dataBinding != null)
            {
                header = dataBinding.Path.Path;
            }

            // Only when the sort column changes does the previous column lose its arrow. Clicking
            // the same column just flips the arrow.
            if (header != this.SorterFieldName)
            {
                var gridView = this.InstalledModuleListView.View as GridView;
                // SingleOrDefault throws if two columns bind the same path, so each bound path
                // must appear only once.
                var oldHeaderway = gridView.Columns.Where(x => x.DisplayMemberBinding is System.Windows.Data.Binding).SingleOrDefault(x => ((System.Windows.Data.Binding)x.DisplayMemberBinding).Path.Path == this.SorterFieldName);
                if (oldHeaderway != null)
                {
                    oldHeaderway.HeaderTemplate = this.FindResource("ColHeaderSimple") as DataTemplate;
                }
            }

            this.UpdateSorter(header);

            if (this.SortDirection == ListSortDirection.Ascending)
            {
                headerClicked.Column.HeaderTemplate = this.FindResource("ColHeaderSortedUp") as DataTemplate;
            }
            else
            {
                headerClicked.Column.HeaderTemplate = this.FindResource("ColHeaderSortedDown") as DataTemplate;
            }
        }

        /// <summary>
        /// Updates the sorter.
        /// </summary>
        /// <param name="fieldName">The sorterfield name.</param>
        private void UpdateSorter(string fieldName)
        {
            // Clicking the same field toggles the direction, for example Ascending to Descending.
            // A new field always starts Ascending.
            if (fieldName == this.SorterFieldName)
            {
                this.SortDirection = (this.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                this.SorterFieldName = fieldName;
                this.SortDirection = ListSortDirection.Ascending;
            }

            var lvDataView = CollectionViewSource.GetDefaultView(this.InstalledModuleListView.ItemsSource);
            // Clearing first keeps a single sort key, so the previous column never acts as a
            // secondary sort.
            lvDataView.SortDescriptions.Clear();

            lvDataView.SortDescriptions.Add(new SortDescription(this.SorterFieldName, this.SortDirection));
        }
    }
}

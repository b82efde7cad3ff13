using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using PelveNex.Profiles.Interfaces;
using Solvanex.Analytics.Interfaces;
using Solvanex.CafManagement;
using Solvanex.UI.Controls;

namespace LandeZa.OpticsPro.OctopusClient
{
    using Services = PelveNex.Extensibility.Services;

    /// <summary>
    /// The modules download wizard: camera bodies, then their lens modules, then the summary of
    /// the modules to download (the cart), then the download. Bodies and modules given at build
    /// time are preselected and their pages skip themselves.
    /// </summary>
    public partial class ModuleInstaller : DopWindow, IWizard
    {
        /// <summary>
        /// The modules the summary page chose, which the download page fetches (those validated).
        /// </summary>
        private static readonly List<OneDownloadInfo> downloadCart = new List<OneDownloadInfo>();

        private readonly List<IOctopusWizardPage> pages;
        private readonly CafInstallOrigin origin;
        private readonly Lazy<IAnalyticsService> analyticsService;
        private int currentPage = -1;
        private bool analyticsPushed;

        private ModuleInstaller(IEnumerable<BodyInfos> availableBodies, ICollection<BodyType> bodies, ICollection<string> cafIds, CafInstallOrigin origin, bool useCheckboxes)
        {
            this.origin = origin;
            this.analyticsService = Services.Helper.ServiceLocator().GetLazyModule<IAnalyticsService>();

            this.InitializeComponent();

            var controlBodies = new ControlBodies(bodies) { Bodies = availableBodies, BodyInfoList = new List<OneBodyInfo>() };
            var controlModules = new ControlModules(cafIds) { BodyInfoList = controlBodies.BodyInfoList, LensInfoList = new ObservableCollection<OneLensInfo>() };
            var controlSummary = new ControlSummary(useCheckboxes) { LensInfoList = controlModules.LensInfoList };
            var controlDownload = new ControlDownload(origin, this.analyticsService);

            this.pages = new List<IOctopusWizardPage> { controlBodies, controlModules, controlSummary, controlDownload };
            foreach (var page in this.pages)
            {
                page.Host = this;
            }

            this.Closed += this.OnWindowClosed;
            this.ShowPage(0);
        }

        public static List<OneDownloadInfo> DownloadCart
        {
            get { return downloadCart; }
        }

        #region IWizard

        public bool EnableNext
        {
            get { return this.xNext.IsEnabled; }
            set { this.xNext.IsEnabled = value; }
        }

        public bool EnableBack
        {
            get { return this.xBack.IsEnabled; }
            set { this.xBack.IsEnabled = value; }
        }

        public Visibility VisibleNext
        {
            get { return this.xNext.Visibility; }
            set { this.xNext.Visibility = value; }
        }

        public Visibility VisibleBack
        {
            get { return this.xBack.Visibility; }
            set { this.xBack.Visibility = value; }
        }

        #endregion

        /// <summary>
        /// Builds the wizard. With items, bodies and modules (their missing modules, see
        /// BuildCafIdList) the wizard opens on them; with nulls the user picks everything. The
        /// modules offered after an upgrade or a module update are ticked by the user (checkboxes),
        /// the others are listed as the summary. Null when the modules list is not available.
        /// </summary>
        public static ModuleInstaller BuildModuleInstaller(IEnumerable<IDopItem> items, ICollection<BodyType> bodies, ICollection<string> cafIds, CafInstallOrigin origin)
        {
            var availableBodies = Services.Helper.ServiceLocator().GetModule<IProfilesDownloader>().AvailableBodies;
            if (availableBodies == null)
            {
                return null;
            }

            bool useCheckboxes = origin == CafInstallOrigin.Upgrade || origin == CafInstallOrigin.ModuleUpdate;
            return new ModuleInstaller(availableBodies, bodies, cafIds, origin, useCheckboxes);
        }

        /// <summary>
        /// The camera bodies and module ids of the items' images that have no module installed
        /// (from each image's metadata; images without body, focal length or aperture are
        /// skipped). False when no list can be built.
        /// </summary>
        public static bool BuildCafIdList(IEnumerable<IDopItem> items, out ICollection<BodyType> bodies, out ICollection<string> cafIds)
        {
            bodies = null;
            cafIds = null;
            if (items == null)
            {
                return false;
            }

            var serviceLocator = Services.Helper.ServiceLocator();
            var metadataLoader = serviceLocator.GetService<IMetadataLoader>();
            var exifs = items.Select(item => item.Source as IDopMetadataHolder)
                             .Where(holder => holder != null && holder.Metadata != null)
                             .Select(holder => metadataLoader.BuildExifFromMetadata(holder.Metadata))
                             .Where(exif => exif != null)
                             .ToList();
            try
            {
                return serviceLocator.GetModule<IProfilesManager>().BuildProfilesList(exifs, out bodies, out cafIds);
            }
            finally
            {
                exifs.ForEach(exif => exif.Dispose());
            }
        }

        /// <summary>
        /// Sends, once per wizard, the number of modules downloaded and where the install started
        /// from; a wizard closed without download sends 0.
        /// </summary>
        public void WindowClosedPushAnalytics(int downloadedCafsCount)
        {
            if (this.analyticsPushed)
            {
                return;
            }

            this.analyticsPushed = true;
            this.analyticsService.Value.TrackValues("Modules downloaded", new Dictionary<string, object>
                {
                    { "Origin", this.origin.ToString() },
                    { "Count", downloadedCafsCount }
                });
        }

        private void ShowPage(int index)
        {
            if (index < 0 || index >= this.pages.Count)
            {
                return;
            }

            this.currentPage = index;
            var page = this.pages[index];
            this.xCaption.Text = page.Caption;
            this.VisibleNext = Visibility.Visible;
            this.xPage.Content = page;
            page.ActivatePage();
        }

        private void OnNextClick(object sender, RoutedEventArgs e)
        {
            this.ShowPage(this.currentPage + 1);
        }

        private void OnBackClick(object sender, RoutedEventArgs e)
        {
            this.ShowPage(this.currentPage - 1);
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            this.Closed -= this.OnWindowClosed;
            this.WindowClosedPushAnalytics(0);
        }
    }
}

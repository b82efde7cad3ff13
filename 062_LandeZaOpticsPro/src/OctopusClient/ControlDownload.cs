/*
 * Runs the wizard's download step. When the control loads, it gathers the validated entries of
 * ModuleInstaller.DownloadCart, gets a downloader for them from a factory resolved through the
 * service locator, binds a progress view model to the downloader's progression and starts the
 * download. On completion, unless cancelled, it sends statistics, shows either the joined error
 * messages or a success text, and closes the host window. Back and Next stay hidden and disabled,
 * so the page ends when the download finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Solvanex.Analytics.Interfaces;
using Solvanex.CafManagement;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility;
using PelveNex.Profiles;
using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.OctopusClient
{
    using Services = PelveNex.Extensibility.Services;
    public partial class ControlDownload : UserControl, IOctopusWizardPage
    {
        /// <summary>
        /// Passed to the downloader factory together with the cart items.
        /// </summary>
        private readonly CafInstallOrigin callOrigin;
        private readonly Lazy<IStatisticPusherService> statisticPusherService;
        private readonly Lazy<IAnalyticsService> analyticsService;
        private readonly ICafsDownloaderFactory cafsDownloaderFactory;
        private ICafsDownloader cafsDownloader;

        public ControlDownload(CafInstallOrigin origin, Lazy<IAnalyticsService> analyticsService)
        {
            callOrigin = origin;
            var serviceLocator = Services.Helper.ServiceLocator();
            statisticPusherService = serviceLocator.GetLazyModule<IStatisticPusherService>();
            cafsDownloaderFactory = serviceLocator.GetModule<ICafsDownloaderFactory>();
            this.analyticsService = analyticsService;
            InitializeComponent();
            Loaded += ControlDownloadLoaded;
        }

        #region IWizardPage implementation
        public string Caption
        {
            get { return Properties.Resources.Module_DownloadModules; }
        }

        public bool IsNextEnabled
        {
            get { return false; }
        }

        public bool IsBackEnabled
        {
            get { return false; }
        }

        public IWizard Host { get; set; }

        #endregion // IWizardPage

        public void ActivatePage()
        {
            Host.Height = 250;
            Host.VisibleBack = System.Windows.Visibility.Hidden;
            Host.VisibleNext = System.Windows.Visibility.Hidden;
        }

        private void ControlDownloadLoaded(object sender, RoutedEventArgs e)
        {
            var cafs = new List<ICafInfos>();
            // Only items with IsValidated set are downloaded; an empty cart still creates a
            // downloader, with an empty list.
            foreach (var item in ModuleInstaller.DownloadCart)
            {
                if (item.IsValidated)
                    cafs.Add(item.CafInfos);
            }

            cafsDownloader = cafsDownloaderFactory.Create(cafs, callOrigin);
            DataContext = new ControlDownloadProgressionViewModel(cafs, cafsDownloader.Progression);
            // The handler is attached before DownloadAsync starts, so a completion raised early is
            // not missed.
            cafsDownloader.Completed += OnCafsDownloaded;
            cafsDownloader.DownloadAsync();
        }

        private void OnCafsDownloaded(ICafsDownloader sender, IEnumerable<ICafInfos> cafs, IEnumerable<String> errors)
        {
            // Detached first so each downloader triggers this at most once; a cancelled download
            // then returns without statistics, message or closing the window.
            sender.Completed -= OnCafsDownloaded;
            if (sender.IsCancelled) return;

            PushStatistics(cafs);

            var message = errors.Any()
                              ? String.Join(Environment.NewLine, errors)
                              : Properties.Resources.DownloadEndedWithoutErrors;
            // Dispatcher.Invoke runs the message box and the window close on the control's UI
            // thread and blocks the caller until the box is dismissed.
            Dispatcher.Invoke((System.Windows.Forms.MethodInvoker)(() =>
                                                                        {
                                                                            LandeZaMessageBox.Show(GetTopParent(), message,
                                                                                               MainWindowServiceExtension.MainWindow(Services.Helper).Title,
                                                                                               LandeZaMessageBoxButton.Ok,
                                                                                               errors.Any()
                                                                                                   ? LandeZaMessageBoxImage.Error
                                                                                                   : LandeZaMessageBoxImage.Information);
                                                                            ((Window)Host).Close();
                                                                        }));
        }

        private void PushStatistics(IEnumerable<ICafInfos> downloadedCafs)
        {			
            statisticPusherService.Value.CollectAndSendStatisticsIfNeeded();
            ((ModuleInstaller)Host).WindowClosedPushAnalytics(downloadedCafs.Count());
        }

        private Window GetTopParent()
        {
            // The walk starts above the immediate Parent, because the loop fetches a parent before
            // its first test, and stops at the first ancestor whose type derives from Window.
            var parent = this.Parent;
            do
            {
                parent = LogicalTreeHelper.GetParent(parent);
            }
            while (!(parent.GetType().IsSubclassOf(typeof(Window))));

            var wnd = parent as Window;
            // A window that is not visible is replaced by the application's main window as the
            // message box owner.
            if (wnd != null && !wnd.IsVisible)
            {
                parent = Application.Current.MainWindow;
            }
            return parent as Window;
        }
    }
}

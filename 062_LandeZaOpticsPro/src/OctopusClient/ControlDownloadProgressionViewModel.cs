/*
 * Exposes download progress to the page's bindings. The overall percentage comes from the files
 * progression, while the per-file percentage and byte counts come from whichever download item is
 * current. When the current file changes, the handler moves from the old item's progression to the
 * new one, and the description is looked up from the matching caf. Cleanup detaches the handlers
 * still attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Windows;
using Solvanex.Mvvm.DialogBox;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Downloader;
using PelveNex.Extensibility;
using PelveNex.Interfaces;
using PelveNex.Profiles;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;
using LandeZa.OpticsPro.Properties;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.OctopusClient
{
    public class ControlDownloadProgressionViewModel : ViewModelBase
    {
        private readonly IEnumerable<ICafInfos> cafs;
        private readonly IFilesDownloadProgression downloadProgression;

        private IDownloadItem currentDownloadItem;

        public ControlDownloadProgressionViewModel([NotNull]IEnumerable<ICafInfos> cafs,
                                                   [NotNull]IFilesDownloadProgression downloadProgression)
        {
            this.cafs = cafs;
            this.downloadProgression = downloadProgression;

            RegisterEvents();
        }

        /// <summary>
        /// Setters are private; each change is announced explicitly through RaisePropertyChanged so
        /// the view refreshes.
        /// </summary>
        public String Description { get; private set; }
        public int GlobalProgression { get; private set; }
        public int Progression { get; private set; }
        public Int64 BytesReceived { get; private set; }
        public Int64 TotalBytesToReceive { get; private set; }

        public override void Cleanup()
        {
            base.Cleanup();
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            downloadProgression.ProgressionChanged += OnProgressionChanged;
            downloadProgression.CurrentFileChanged += OnCurrentFileChanged;
        }

        private void UnregisterEvents()
        {
            downloadProgression.ProgressionChanged -= OnProgressionChanged;
            downloadProgression.CurrentFileChanged -= OnCurrentFileChanged;
            // Null until the first file starts, in which case there is no item handler to remove.
            if (currentDownloadItem != null)
            {
                currentDownloadItem.Progression.ProgressionChanged -= OnCurrentItemProgressionChanged;
            }
        }

        private void OnProgressionChanged(Int32 progression)
        {
            GlobalProgression = progression;
            RaisePropertyChanged(() => GlobalProgression);
        }

        private void OnCurrentFileChanged(IDownloadItem downloadItem)
        {
            // Unsubscribing the previous item first means only the current file's updates feed
            // Progression and the byte counts.
            if (currentDownloadItem != null)
            {
                currentDownloadItem.Progression.ProgressionChanged -= OnCurrentItemProgressionChanged;
            }
            currentDownloadItem = downloadItem;
            UpdateDescription(currentDownloadItem);
            currentDownloadItem.Progression.ProgressionChanged += OnCurrentItemProgressionChanged;
        }

        private void OnCurrentItemProgressionChanged(Int32 progression)
        {
            // The event argument is ignored; all values are read back from the current item's
            // progression, and GlobalProgression is raised along with them.
            Progression = currentDownloadItem.Progression.ProgressPercentage;
            BytesReceived = currentDownloadItem.Progression.BytesReceived;
            TotalBytesToReceive = currentDownloadItem.Progression.TotalBytesToReceive;
            RaisePropertyChanged(() => Progression);
            RaisePropertyChanged(() => GlobalProgression);
            RaisePropertyChanged(() => BytesReceived);
            RaisePropertyChanged(() => TotalBytesToReceive);
        }

        private void UpdateDescription(IDownloadItem downloadItem)
        {
            // Single throws unless exactly one caf's Url is a suffix of the item's source string,
            // so no match, or two cafs whose Url endings both match, raise an exception here.
            var caf = cafs.Single(x => downloadItem.Source.OriginalString.EndsWith(x.Url));
            Description = caf.Description;
            RaisePropertyChanged(() => Description);
        }
    }
}

/*
 * Wraps a FileDownloaderAsync to download a set of caf entries and exposes progress that can be
 * bound and observed. Start launches the underlying download and publishes its overall
 * progression. Each DownloadStarted event from the downloader then updates the per-item
 * progression and the CafInfos whose Url matches the file name of the item's source. Completion is
 * forwarded through DownloadsCompleted with this instance as sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using PelveNex.DataBinding.Extensions;
using PelveNex.Downloader;

namespace PelveNex.Profiles
{
    public class ProfilesDownloaderAsync
    {
        /// <summary>
        /// Holds the progress values that observers read. The setters are internal, so only the
        /// downloader updates them, and each set raises PropertyChanged for that property.
        /// </summary>
        public class ProfilesDownloaderInfos : INotifyPropertyChanged
        {
            private FileDownloaderAsync.DownloadAsyncData.DownloadProgression globalProgression;
            public FileDownloaderAsync.DownloadAsyncData.DownloadProgression GlobalProgression
            {
                get { return globalProgression; }
                internal set
                {
                    globalProgression = value;
                    PropertyChanged.Notify(() => GlobalProgression);
                }
            }
            private DownloadItemProgression cafProgression;
            public DownloadItemProgression CafProgression
            {
                get { return cafProgression; }
                internal set
                {
                    cafProgression = value;
                    PropertyChanged.Notify(() => CafProgression);
                }
            }
            private CafInfos cafInfos;
            public CafInfos CafInfos
            {
                get { return cafInfos; }
                internal set
                {
                    cafInfos = value;
                    PropertyChanged.Notify(() => this.CafInfos);
                }
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        private readonly ProfilesDownloaderInfos downloadInfos;
        private readonly FileDownloaderAsync fileDownloader;
        private readonly IEnumerable<CafInfos> cafsToDownload;
        private FileDownloaderAsync.DownloadAsyncData downloadAsyncData;
        private bool isCancelled;

        internal ProfilesDownloaderAsync(FileDownloaderAsync fileDownloader, IEnumerable<CafInfos> cafsToDownload)
        {
            this.fileDownloader = fileDownloader;
            this.cafsToDownload = cafsToDownload;
            downloadInfos = new ProfilesDownloaderInfos();
            // Handlers are attached here, before Start can run, so the first item's start event
            // reaches this instance.
            this.fileDownloader.DownloadStarted += DownloadStarted;
            this.fileDownloader.DownloadsCompleted += RaiseDownloadsCompleted;
        }

        public ProfilesDownloaderInfos Infos
        {
            get { return downloadInfos; }
        }

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        public event DownloadsCompletedEventHandler DownloadsCompleted;
        public delegate void DownloadsCompletedEventHandler(ProfilesDownloaderAsync sender, IEnumerable<DownloadItem> items);

        public void Start()
        {
            // A second call throws, so the downloader is started at most once per instance.
            if (downloadAsyncData != null)
            {
                throw new InvalidOperationException("Download already started");
            }
            downloadAsyncData = fileDownloader.DownloadAsync();
            downloadInfos.GlobalProgression = downloadAsyncData.Progression;
        }

        public void Cancel()
        {
            if (downloadAsyncData == null)
            {
                throw new InvalidOperationException("Download was not started");
            }
            // The flag is set before the transfer is cancelled, so IsCancelled already reads true
            // while cancellation proceeds.
            isCancelled = true;
            downloadAsyncData.Cancel();
        }

        private void DownloadStarted(FileDownloaderAsync sender, DownloadItem item)
        {
            downloadInfos.CafProgression = item.Progression;
            // Matching uses the file name only. For example, an AbsolutePath of /dir/a.caf gives
            // a.caf, which must equal a caf's Url exactly. If no caf matches, CafInfos becomes
            // null.
            downloadInfos.CafInfos = cafsToDownload.Where(caf => caf.Url == Path.GetFileName(item.Source.AbsolutePath)).FirstOrDefault();
        }

        private void RaiseDownloadsCompleted(FileDownloaderAsync sender, IEnumerable<DownloadItem> items)
        {
            // Copying the event to a local before the null check means a handler removed between
            // the check and the call cannot cause a null invocation.
            var handler = DownloadsCompleted;
            if (handler != null)
            {
                handler(this, items);
            }
        }
    }
}

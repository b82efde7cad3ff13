/*
 * Downloads a fixed list of URIs in the background and reports overall and per-file progress.
 * Download enqueues one DownloadItem per URI on a BackgroundQueue. The queue's worker, the
 * DownloadItem method, starts an asynchronous WebClient download and blocks on downloadResetEvent
 * until OnDownloadFileCompleted records the result and signals. When the queue empties,
 * OnQueueEmptied sets progress to 100, raises DownloadsCompleted with the collected status and
 * disposes the client, so an instance serves a single run. Download may be called only once, and
 * Cancel only after it and only once.
 */
using PelveNex.Extensions;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Threading;

namespace PelveNex.Downloader
{
    using Uri = System.Uri; // PelveNex.Uri (a namespace) would hide System.Uri here

    public class FileDownloaderAsync : IFileDownloaderAsync
    {
        protected static readonly RequestCachePolicy DefaultPolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);

        readonly BackgroundQueue<IDownloadItem> downloadBackgroundQueue;
        readonly CompressedWebClient webClient;
        readonly Uri[] toDownload;
        readonly DownloadStatus downloadStatus;
        readonly AutoResetEvent downloadResetEvent;
        readonly FilesDownloadProgression progression;

        readonly object locker;
        bool isCancelled;
        bool isDownloadStarted;

        public FileDownloaderAsync([NotNull] IEnumerable<Uri> toDownload)
        {
            // Starts unsignaled so the first wait in DownloadItem blocks until a completion
            // handler calls Set. Because it is auto-reset, each Set releases exactly one wait.
            downloadResetEvent = new AutoResetEvent(false);
            locker = new object();

            this.toDownload = toDownload.ToArray();
            if (this.toDownload.IsEmpty())
            {
                throw new ArgumentException("The collection of links to download cannot be empty.", "toDownload");
            }

            if (this.toDownload.Any(x => x == null))
            {
                throw new ArgumentException("The collection of links cannot contain null values.", "toDownload");
            }

            downloadBackgroundQueue = new BackgroundQueue<IDownloadItem>(DownloadItem, new StandardThreadProvider(ThreadPriority.Normal, 200), 1, true);
            downloadBackgroundQueue.QueueEmptied += OnQueueEmptied;

            webClient = new CompressedWebClient();
            webClient.CachePolicy = DefaultPolicy;
            webClient.DownloadFileCompleted += OnDownloadFileCompleted;
            webClient.DownloadProgressChanged += OnDownloadProgressChanged;

            downloadStatus = new DownloadStatus();

            progression = new FilesDownloadProgression();
        }

        public event Action<IDownloadStatus> DownloadsCompleted;

        public bool IsCancelled
        {
            get { return isCancelled; }
        }

        public IFilesDownloadProgression Progression
        {
            get { return progression; }
        }

        public void Download()
        {
            lock (locker)
            {
                if (isDownloadStarted)
                {
                    throw new InvalidOperationException(string.Format("FileDownloaderAsync is {0}", isCancelled ? "cancelled" : "already downloading"));
                }

                // Set inside the lock so two concurrent calls cannot both pass the check. The flag
                // is never reset, so any second call throws, even after completion.
                isDownloadStarted = true;
            }

            progression.Update(0);
            toDownload.ForEach(x => downloadBackgroundQueue.AddWorkItem(new DownloadItem(x)));
        }

        public void Cancel()
        {
            lock (locker)
            {
                if (isCancelled)
                {
                    throw new InvalidOperationException("FileDownloaderAsync has already been cancelled");
                }

                if (!isDownloadStarted)
                {
                    throw new InvalidOperationException("FileDownloaderAsync cannot start cancel if download not started");
                }

                isCancelled = true;
            }

            // Stops the download in flight, whose completion handler still runs with Cancelled set
            // and releases the waiting worker. The queue is then asked to cancel the rest.
            webClient.CancelAsync();
            downloadBackgroundQueue.CancelAll();
        }

        void DownloadItem(IWorkItem<IDownloadItem> item)
        {
            try
            {
                progression.UpdateItemProgression(item.Item);
                // The item is passed as the user state, which is how the progress and completion
                // handlers know which DownloadItem an event belongs to.
                webClient.DownloadFileAsync(item.Item.Source, item.Item.Destination, item.Item);
                // Blocks this worker until OnDownloadFileCompleted calls Set, so each call spans
                // one whole file.
                downloadResetEvent.WaitOne();
            }
            catch (Exception exception)
            {
                // A synchronous failure is only logged. The wait above is skipped and the worker
                // returns.
                Log.Helper.IO().Debug(exception, "Error while downloading item {0}", item.Item.Source);
            }
        }

        void OnQueueEmptied(object o)
        {
            progression.Update(100);

            webClient.DownloadProgressChanged -= OnDownloadProgressChanged;
            webClient.DownloadFileCompleted -= OnDownloadFileCompleted;

            RaiseDownloadFileCompleted();
            webClient.Dispose();
        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadItem downloadItem = (DownloadItem)e.UserState;
            downloadItem.UpdateProgression(e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
        }

        void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                DownloadItem downloadItem = (DownloadItem)e.UserState;
                downloadItem.Error = e.Error;

                downloadItem.DecodeDataIfNeeded(webClient);

                downloadStatus.AddItem(downloadItem);

                // A cancelled or failed file is still added to the status, but its temp file is
                // deleted and its Destination is cleared.
                if (e.Cancelled || e.Error != null)
                {
                    downloadItem.RemoveDestination();

                    if (e.Cancelled)
                    {
                        Log.Helper.IO().Error(e.Error, "Cancelled download of file '{0}'", downloadItem.Source);
                    }
                    if (e.Error != null)
                    {
                        Log.Helper.IO().Error(e.Error, "Error while downloading file '{0}'", downloadItem.Source);
                    }
                }

                UpdateProgression();
            }
            finally
            {
                // Placed in finally so the worker blocked in DownloadItem is released even if
                // decoding, logging or the progress update throws.
                downloadResetEvent.Set();
            }
        }

        void UpdateProgression()
        {
            var totalFilesCount = toDownload.Count();
            // Counts files the queue no longer reports as in process or awaiting, whatever their
            // outcome. For example, 4 files with 3 still counted gives (int)(100.0 * 1 / 4) = 25.
            // The cast truncates, so 3 of 7 gives 42.
            var succeedDownloadCount = toDownload.Count() - downloadBackgroundQueue.JobsInProcessOrAwaiting;

            progression.Update((int)(100.0 * succeedDownloadCount / totalFilesCount));
        }

        void RaiseDownloadFileCompleted()
        {
            var localEvent = DownloadsCompleted;
            if (localEvent != null)
            {
                localEvent(downloadStatus);
            }
        }
    }
}

/*
 * Downloads a batch of URIs one after another on the calling thread, using a single WebClient that
 * bypasses caches. The public overloads validate the input and then, under a lock, store it in
 * downloadUris for the protected Download to read. The lock keeps concurrent callers of this
 * shared instance from overwriting each other's list. Each URI becomes a DownloadItem that is
 * downloaded, decoded and added to the returned status even when it failed.
 */
using PelveNex.Extensions;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace PelveNex.Downloader
{
    using Uri = System.Uri; // PelveNex.Uri (a namespace) would hide System.Uri here

    public class FileDownloader : SingletonProviderBase<FileDownloader>, IFileDownloader
    {
        Uri[] downloadUris;

        private readonly object downloadLock = new object();

        protected static readonly System.Net.Cache.RequestCachePolicy DefaultPolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

        public IDownloadStatus Download(Uri uri)
        {
            return Download(new Uri[] { uri });
        }

        public IDownloadStatus Download([NotNull] IEnumerable<Uri> uris)
        {
            IDownloadStatus downloadStatus;

            Uri[] requestedUris = uris.ToArray();
            // An empty batch or a null entry is rejected before the lock is taken, so nothing is
            // downloaded for invalid input.
            if (requestedUris.IsEmpty())
            {
                throw new ArgumentException("The collection of links to download cannot be empty.", "uris");
            }

            if (requestedUris.Any(x => x == null))
            {
                throw new ArgumentException("The collection of links cannot contain null values.", "uris");
            }

            lock (downloadLock)
            {
                downloadUris = requestedUris;
                downloadStatus = Download();
            }

            return downloadStatus;
        }

        protected virtual IDownloadStatus Download()
        {
            DownloadStatus status = new DownloadStatus();
            using (WebClient webClient = new CompressedWebClient())
            {
                webClient.CachePolicy = DefaultPolicy;
                foreach (Uri uri in downloadUris)
                {
                    DownloadItem item = new DownloadItem(uri);
                    try
                    {
                        webClient.DownloadFile(item.Source, item.Destination);
                    }
                    catch (Exception exception)
                    {
                        item.Error = exception;
                    }

                    // Runs before the next iteration's download because decoding reads this
                    // client's headers from its latest response.
                    item.DecodeDataIfNeeded(webClient);

                    if (item.Error != null)
                    {
                        // A failed item keeps its status entry but loses its temp file, leaving
                        // its Destination null.
                        item.RemoveDestination();
                    }

                    status.AddItem(item);
                }

                return status;
            }
        }
    }
}

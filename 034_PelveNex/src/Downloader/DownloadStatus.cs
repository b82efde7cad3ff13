/*
 * Collects finished download items in the order they were added. HasError becomes true as soon as
 * any item carries an Error.
 */
using PelveNex.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PelveNex.Downloader
{
    internal class DownloadStatus : IDownloadStatus
    {
        readonly List<IDownloadItem> items = new List<IDownloadItem>();

        public bool HasError
        {
            get
            {
                return items.Count(x => x.Error != null) != 0;
            }
        }

        public ReadOnlyCollection<IDownloadItem> Items
        {
            // Wraps the live list rather than copying it, so items added later also appear through
            // a collection returned earlier.
            get { return new ReadOnlyCollection<IDownloadItem>(items); }
        }

        internal void AddItem(IDownloadItem downloadItem)
        {
            items.Add(downloadItem);
        }
    }
}

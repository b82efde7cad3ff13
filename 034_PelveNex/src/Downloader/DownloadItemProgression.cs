/*
 * Holds the latest byte counts and percentage for one download. It passes the percentage to
 * ProgressionChanged subscribers after every Update, whether or not the values changed.
 */
using System;

namespace PelveNex.Downloader
{
    public class DownloadItemProgression : IDownloadItemProgression
    {
        public event Action<int> ProgressionChanged;

        public int ProgressPercentage { get; private set; }

        public long BytesReceived { get; private set; }

        public long TotalBytesToReceive { get; private set; }

        internal void Update(long received, long toReceive, int percentage)
        {
            BytesReceived = received;
            TotalBytesToReceive = toReceive;
            ProgressPercentage = percentage;
            RaiseProgressionChanged();
        }

        private void RaiseProgressionChanged()
        {
            // Copying the delegate first means a handler removed by another thread between the
            // null check and the call cannot cause a NullReferenceException.
            var localEvent = ProgressionChanged;
            if (localEvent != null)
            {
                localEvent(ProgressPercentage);
            }
        }
    }
}

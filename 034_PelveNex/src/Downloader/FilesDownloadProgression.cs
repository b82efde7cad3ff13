/*
 * Tracks progress across a batch of files. ProgressPercentage is the overall value, passed through
 * MathHelper.Clamp with bounds 0 and 100 before ProgressionChanged fires. CurrentFileProgression
 * points at the progression of the file now being downloaded.
 */
using PostSharp.Patterns.Contracts;
using System;

namespace PelveNex.Downloader
{
    public class FilesDownloadProgression : IFilesDownloadProgression
    {
        public event Action<int> ProgressionChanged;

        public event Action<PelveNex.Interfaces.IDownloadItem> CurrentFileChanged;

        public int ProgressPercentage { get; private set; }

        public IDownloadItemProgression CurrentFileProgression { get; set; }

        public void Update(int newProgression)
        {
            ProgressPercentage = PelveNex.Helpers.MathHelper.Clamp(newProgression, 0, 100);
            RaiseProgressionChanged();
        }

        internal void UpdateItemProgression([NotNull] PelveNex.Interfaces.IDownloadItem downloadItem)
        {
            // Swapped before CurrentFileChanged is raised, so a handler that reads
            // CurrentFileProgression already sees the new file's progression.
            CurrentFileProgression = downloadItem.Progression;
            RaiseCurrentFileChanged(downloadItem);
        }

        private void RaiseProgressionChanged()
        {
            var localEvent = ProgressionChanged;
            if (localEvent != null)
            {
                localEvent(ProgressPercentage);
            }
        }

        private void RaiseCurrentFileChanged(PelveNex.Interfaces.IDownloadItem downloadItem)
        {
            var localEvent = CurrentFileChanged;
            if (localEvent != null)
            {
                localEvent(downloadItem);
            }
        }
    }
}

/*
 * Lets the processing side push events into an item: each Raise method reports one kind of event
 * (start, progression, status, error, saved outputs, deleted file), and Unregister detaches the
 * item.
 */
namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;
    using System.Collections.Generic;

    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    /// <summary>
    /// Processing item which can be notified of its processing progress.
    /// </summary>
    public interface INotifiableProcessingItem : IProcessingItem
    {
        void Unregister();

        void RaiseProcessStarted();

        void RaiseProgressionChanged(uint progression);

        void RaiseStatusChanged(ProcessingItemStatus itemStatus);

        void RaiseException(Exception exception);

        void RaiseImagesSaved(IDictionary<IFileOutputSettings, string> imagesSaved);

        void RaiseImageDeleted(string imageFilePath);
    }
}

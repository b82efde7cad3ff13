namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using System;
    using System.Collections.Generic;

    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    /// <summary>
    /// An item of the batch export queue: source, settings and output targets, with progress and
    /// status events.
    /// </summary>
    public interface IProcessingItem
    {
        event ProcessingItemChangedEventHandler ProcessingItemProgressionChanged;

        /// <summary>
        /// Raised for each move through ProcessingItemStatus, from Awaiting to Processed, Error or
        /// Cancelled.
        /// </summary>
        event ProcessingItemStatusChangedEventHandler ProcessingItemStatusChanged;

        /// <summary>
        /// Gets the durations.
        /// </summary>
        IProcessingDuration Durations
        {
            get;
        }

        /// <summary>
        /// Gets the IProcessingImageFormat of this instance.
        /// </summary>
        IProcessingImageFormat ImageFormat
        {
            get;
        }

        /// <summary>
        /// gets Input Source
        /// </summary>
        IProcessingSource ProcessingSource
        {
            get;
        }

        /// <summary>
        /// Gets the correction settings.
        /// </summary>
        ICorrectionSettings CorrectionSettings
        {
            get;
        }

        /// <summary>
        /// gets Output parameters
        /// </summary>
        IEnumerable<IFileOutputSettings> OutputSettings
        {
            get;
        }

        /// <summary>
        /// gets exceptions raised while processing
        /// </summary>
        IEnumerable<Exception> Errors
        {
            // Can hold several exceptions; an item may fail on more than one output.
            get;
        }

        /// <summary>
        /// Gets the progression status.
        /// </summary>
        uint Progression
        {
            // Ranges from 0 to 100.
            get;
        }

        /// <summary>
        /// Gets the current status
        /// </summary>
        ProcessingItemStatus Status
        {
            get;
        }

        /// <summary>
        /// Output setting to written file path; filled as outputs are saved.
        /// </summary>
        IDictionary<IFileOutputSettings, string> SavedImages
        {
            get;
        }
    }
}

namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;

    using PelveNex;
    using PelveNex.CorrectionEngine.Interfaces.Color;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;

    /// <summary>
    /// Defines a delegate for a <see cref="IPreview"/> error.
    /// </summary>
    /// <seealso cref="IPreview"/>
    public delegate void PreviewErrorHandler(IPreview preview, Exception exception);

    /// <summary>
    /// Defines a delegate for a finished <see cref="IPreview"/>.
    /// </summary>
    /// <seealso cref="IPreview"/>
    public delegate void PreviewFinishedHandler(IPreview preview);

    /// <summary>
    /// Defines a delegate for a processed <see cref="IPreview"/>.
    /// </summary>
    /// <seealso cref="IPreview"/>
    public delegate void PreviewProcessedHandler(IPreview preview);

    /// <summary>
    /// Defines the interface of a preview.
    /// </summary>
    public interface IPreview
    {
        /// <summary>
        /// Occurs when the preview exif has been loaded.
        /// </summary>
        event Action<IPreview, IExif> ExifLoaded;

        /// <summary>
        /// Occurs when the preview has been processed.
        /// </summary>
        event PreviewProcessedHandler PreviewProcessed;

        /// <summary>
        /// Occurs when the preview status has changed occurs between
        /// Processing and Processed for a complete image correction
        /// or Preparing and Prepared for a scale image correction
        /// (rendering on machine without OpenCl)
        /// </summary>
        event Action<bool> PreviewProcessingStatusChanged;

        /// <summary>
        /// Event raised if a error is raised during the preview
        /// </summary>
        event PreviewErrorHandler PreviewError;

        /// <summary>
        /// Gets a value indicating whether this preview is processing.
        /// </summary>
        bool IsProcessing
        {
            // True between processing start and end; PreviewProcessingStatusChanged reports the
            // same transitions.
            get;
        }

        /// <summary>
        /// Gets or sets the preview exception in case of image source error
        /// </summary>
        Exception PreviewException
        {
            get;
            // Set when the image source fails; PreviewError reports the exception as it occurs.
            set;
        }

        /// <summary>
        /// Gets the source item.
        /// </summary>
        IDopItem SourceItem
        {
            get;
        }

        /// <summary>
        /// Gets the progression of the preview processing.
        /// </summary>
        IProgression Progression
        {
            get;
        }

        /// <summary>
        /// Gets the quick preview.
        /// </summary>
        IQuickPreview QuickPreview
        {
            // Low resolution image available before full processing ends; listen to ImageUpdated
            // for replacements.
            get;
        }

        /// <summary>
        /// Gets a correction group bound to the specified settings and filter (can be null).
        /// If no correction group matches the specified settings and filter then <c>null</c> is returned.
        /// </summary>
        /// <param name="settings">
        /// The correction settings.
        /// </param>
        /// <param name="filter">
        /// The correction filter, may be null.
        /// </param>
        /// <returns>
        /// The correction group bound to the specified settings and filter (can be null).
        /// If no correction group matches the specified settings and filter then <c>null</c> is returned.
        /// </returns>
        ICorrectionGroup GetCorrectionGroup(ICorrectionSettings settings, ICorrectionFilter filter);

        /// <summary>
        /// Adds a correction group for a specified settings, filter (can be null) and quality mode.
        /// </summary>
        /// <param name="settings">
        /// The correction settings.
        /// </param>
        /// <param name="filter">
        /// The correction filter, may be null.
        /// </param>
        /// <param name="qualityMode">
        /// The quality mode.
        /// </param>
        /// <returns>
        /// The created correction group.
        /// </returns>
        ICorrectionGroup AddCorrectionGroup(ICorrectionSettings settings, ICorrectionFilter filter, QualityMode qualityMode);

        /// <summary>
        /// Removes the specified correction group from this <c>IPreview</c>.
        /// </summary>
        /// <param name="correctionGroup">
        /// The correction group to remove.
        /// </param>
        /// <returns>
        /// <c>true</c> if the correction has been removed, otherwise <c>false</c>.
        /// </returns>
        bool RemoveCorrectionGroup(ICorrectionGroup correctionGroup);

        /// <summary>
        /// Start a token to perform the preview process.
        /// </summary>
        /// <returns>
        /// A preview token.
        /// </returns>
        IPreviewToken Process();

        /// <summary>
        /// Cancels the process of all preview tokens.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Picks a color in the preview image.
        /// </summary>
        /// <param name="x">
        /// The position along the x-axis.
        /// </param>
        /// <param name="y">
        /// The position along the y-axis.
        /// </param>
        /// <param name="radius">
        /// The pick size.
        /// </param>
        /// <param name="destColorSpace">
        /// The destination color space.
        /// </param>
        /// <returns>
        /// The picked color. <c>null</c> if the color could not be picked.
        /// </returns>
        Color? PickColor(uint x, uint y, uint radius, IColorSpace destColorSpace);
    }
}

namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Engine;

    /// <summary>
    /// Delegate which notifies an image is available.
    /// </summary>
    /// <param name="multiscaleOutput">
    /// The <see cref="IMultiscaleOutput"/> object.
    /// </param>
    /// <param name="scale">
    /// The scale.
    /// </param>
    /// <param name="sourceSettings">
    /// The original source settings.
    /// </param>
    /// <param name="region">
    /// The region.
    /// </param>
    /// <seealso cref="IMultiscaleOutput"/>
    public delegate void MultiscaleProcessedHandler(
        IMultiscaleOutput multiscaleOutput, uint scale, ICorrectionSettings sourceSettings, Rectangle region);

    /// <summary>
    /// Describes the different cases when <see cref="IMultiscaleOutput.ScaleChanged"/> is raised.
    /// </summary>
    public enum ScaleChangedMode
    {
        /// <summary>
        /// Undefined case. <seealso cref="ScaleChangedMode"/>
        /// </summary>
        Undefined,

        /// <summary>
        /// A scale has been added. <seealso cref="ScaleChangedMode"/>
        /// </summary>
        Added,

        /// <summary>
        /// A scale has been removed. <seealso cref="ScaleChangedMode"/>
        /// </summary>
        Removed
    }

    /// <summary>
    /// Describes the output mode.
    /// </summary>
    public enum OutputMode
    {
        /// <summary>
        /// Undefined output mode.
        /// </summary>
        Undefined,

        /// <summary>
        /// With output mode <c>AsShot</c>, the output is a full scale image
        /// to be displayed in the viewer.
        /// </summary>
        AsShot,

        /// <summary>
        /// With output mode <c>Batch</c>, the output can be a multiscale image.
        /// </summary>
        Batch,

        /// <summary>
        /// With output mode <c>Preview</c>, the output can be a multiscale image.
        /// To be displayed in the viewer.
        /// </summary>
        Preview,

        /// <summary>
        /// With output mode <c>PreviewOneShot</c>, the output can be a multiscale image.
        /// To be displayed in the viewer without correction while the settings have changed.
        /// </summary>
        PreviewOneShot,

        // The viewer (033's ViewerContext) names the preview output Color.
        Color = Preview,

        // The outputs of a correction group that the customize context and the thumbnails ask
        // for: each is kept apart from the others.
        Rgb = PreviewOneShot + 1,
        Luminance,
        Feedback,
        Cache,
        Thumbnail
    }

    /// <summary>
    /// Delegate which notifies the output size has changed.
    /// </summary>
    /// <param name="multiscaleOutput">
    /// The <see cref="IMultiscaleOutput"/> object.
    /// </param>
    /// <param name="size">
    /// The new output size.
    /// </param>
    /// <seealso cref="IMultiscaleOutput"/>
    public delegate void OutputSizeChangedHandler(IMultiscaleOutput multiscaleOutput, Size size);

    /// <summary>
    /// Delegate which notifies a scale has changed.
    /// </summary>
    /// <param name="mode">
    /// The change either an addition or a deletion.
    /// </param>
    /// <param name="scale">
    /// The scale.
    /// </param>
    /// <seealso cref="ScaleChangedMode"/>
    public delegate void ScaleChangedHandler(ScaleChangedMode mode, uint scale);

    /// <summary>
    /// Describes the source for an image update in an <see cref="IMultiscaleOutput"/>.
    /// </summary>
    public enum UpdateSource
    {
        /// <summary>
        /// An undefined source.
        /// </summary>
        Undefined,

        /// <summary>
        /// The image was updated after the 'prepare' step.
        /// </summary>
        Prepare,

        /// <summary>
        /// The image was updated after the 'process' step.
        /// </summary>
        Process
    }

    /// <summary>
    /// A delegate called when feedback values are available. This delegate could be executed outside
    /// of the main UI thread.
    /// </summary>
    public delegate void FeedbackValuesUpdatedHandler(IDictionary<string, object> feedbackValues, UpdateSource updateSource);

    /// <summary>
    /// Gets the region of Interest.
    /// </summary>
    public delegate void RoiChangedHandler(uint scale, IRegion roi);

    /// <summary>
    /// Defines an image output provided by a <see cref="IMultiscaleOutput"/>.
    /// </summary>
    /// <seealso cref="IMultiscaleOutput"/>
    public interface IMultiscaleOutput : IMultiscaleImagePicker
    {
        /// <summary>
        /// Occurs when a multiscale image has been processed.
        /// </summary>
        event MultiscaleProcessedHandler TargetProcessed;

        /// <summary>
        /// Occurs when a multiscale image has been prepared.
        /// </summary>
        event MultiscaleProcessedHandler TargetPrepared;

        /// <summary>
        /// Occurs when feedback values are available. This event could be raised outside
        /// of the main UI thread.
        /// </summary>
        event FeedbackValuesUpdatedHandler FeedbackValuesUpdated;

        /// <summary>
        /// Occurs when the output size changes.
        /// </summary>
        event OutputSizeChangedHandler OutputSizeChanged;

        /// <summary>
        /// Occurs when a scale is added or removed to this output.
        /// </summary>
        event ScaleChangedHandler ScaleChanged;

        /// <summary>
        /// Occurs when the output region of interest is changed.
        /// </summary>
        event RoiChangedHandler RoiChanged;

        /// <summary>
        /// Gets the current feedback values.
        /// </summary>
        IDictionary<string, object> FeedbackValues
        {
            // Same dictionary content as the last FeedbackValuesUpdated call; handlers of that
            // event may run off the UI thread, so marshal before touching WPF objects.
            get;
        }

        /// <summary>
        /// Gets the output mode.
        /// </summary>
        /// <seealso cref="OutputMode"/>
        OutputMode OutputMode
        {
            get;
        }

        /// <summary>
        /// Gets the size of the output.
        /// </summary>
        Size OutputSize
        {
            // Listen to OutputSizeChanged rather than polling, since the size can change after
            // each prepare or process.
            get;
        }

        /// <summary>
        /// Gets the lowest scale of the multiscaled output.
        /// </summary>
        uint LowestScale
        {
            // Scale values follow IMultiscaleImage.Images, where 0 means full resolution.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this output is enabled. An output which is not enabled
        /// is not processed.
        /// </summary>
        bool IsEnabled
        {
            // A disabled output is skipped during processing, so its images stay at their last
            // state.
            get;
            // Setting this does not itself start processing; IPreview.Process does that.
            set;
        }

        /// <summary>
        /// Gets the target image at a specific scale.
        /// </summary>
        /// <param name="scale">
        /// The scale.
        /// </param>
        /// <returns>
        /// The target image or <c>null</c> if no image is found at the specified scale.
        /// </returns>
        ITargetImage GetImage(uint scale);

        /// <summary>
        /// Removes the specified scale.
        /// </summary>
        /// <param name="scale">
        /// The scale to remove.
        /// </param>
        void RemoveScale(uint scale);

        /// <summary>
        /// Removes the specified scale delayed. Real remove only occur on 'prepare' or
        /// 'process' call.
        /// </summary>
        /// <param name="scale">
        /// The scale to remove.
        /// </param>
        void RemoveScaleDelayed(uint scale);

        /// <summary>
        /// Sets the regions of interest for an image with specified scale.
        /// </summary>
        /// <param name="scale">The scale to which the ROI should be applied.</param>
        /// <param name="roi">The ROI to apply, or null to unset the ROI.</param>
        void SetRoi(uint scale, IRegion roi);

        /// <summary>
        /// Gets the ROI from an output by its scale.
        /// </summary>
        /// <param name="scale">The scale</param>
        /// <returns>The ROI of the specified scale.</returns>
        IRegion GetRoi(uint scale);

        /// <summary>
        /// Tests if this output has a particular scale.
        /// </summary>
        /// <returns><c>true</c> if the scale is present, otherwise <c>false</c>.</returns>
        bool HasScale(uint scale);
    }
}

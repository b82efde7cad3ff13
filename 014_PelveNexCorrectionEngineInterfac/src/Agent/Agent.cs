namespace PelveNex.CorrectionEngine.Interfaces.Agent 
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using PelveNex.CorrectionEngine.Interfaces.Calibration;
    using PelveNex.CorrectionEngine.Interfaces.Color;
    using PelveNex.CorrectionEngine.Interfaces.Engine;
    using PelveNex.CorrectionEngine.Interfaces.Exceptions;
    using PelveNex.CorrectionEngine.Interfaces.Initialization;
    using PelveNex.CorrectionEngine.Interfaces.Metadata;
    using Image = PelveNex.CorrectionEngine.Interfaces.Image;

    /// <summary>
    /// One agent per input image. It owns its targets, and each target is one output of that image
    /// with its own correction settings.
    /// </summary>
    public interface IAgent : IDisposable 
    {
        /// <summary>
        /// Fired when output pixel data are prepared
        /// </summary>
        event AgentPreparedHandler AgentPrepared;

        /// <summary>
        /// Fired when output pixel data are processed
        /// </summary>
        event AgentProcessedHandler AgentProcessed;

        /// <summary>
        /// Removes the selected <see cref="ITarget"/> from this agent.
        /// </summary>
        /// <param name="target">The <see cref="ITarget"/> to remove</param>
        void RemoveTarget(ITarget target);

        /// <summary>
        /// Removes all the <see cref="ITarget"/> from this agent.
        /// </summary>
        void RemoveAllTargets();

        /// <summary>
        /// Adds a named, asynchronous target that the runner schedules. Its results arrive through
        /// the TargetPrepared and TargetProcessed events.
        /// </summary>
        ITarget AddTarget(string name, TargetMode mode, IDictionary<string, object> correctionSettings, IFilter filter);

        Image.IImage GetSourceImage();

        /// <summary>
        /// Sets the calibration profile for the source image. It is presumably needed before
        /// targets produce output.
        /// </summary>
        void SetProfile(IProfile profile);

        /// <summary>
        /// Synchronous targets are computed on the calling thread and are not IDisposable, so the
        /// agent keeps their lifetime.
        /// </summary>
        ISynchronousTarget AddTarget(IDictionary<string, object> correctionSettings);

        ISynchronousTarget AddTarget(TargetMode mode, IDictionary<string, object> correctionSettings, IFilter filter);
    }

    /// <summary>
    /// Interface to the async LandeZa correction engine.
    /// 
    /// The LandeZa correction runner splits the processing into several elements :
    /// - agent : correspond to the input image, one agent per image
    /// - target : correspond the an output of the image with a set of correction settings, an agent may have several targets
    /// - work unit : correspond to the processing of a target at a certain scale and region
    /// 
    /// Work units are processed by a scheduler. The scheduler is deisgned to follow the targets, so as to display results
    /// as fast as possible should one interactively change correction settings.
    /// 
    /// </summary>
    /// <seealso cref="IAgent"/>
    /// <seealso cref="ITarget"/>
    public interface IAgentRunner : IDisposable
    {
        /// <summary>
        /// Event raised for progress notification.
        /// </summary>
        event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Event raised for step notification.
        /// </summary>
        event StepChangedHandler StepChanged;

        /// <summary>
        /// Event raised for cancel notification.
        /// </summary>
        event CancellingHandler Cancelling;

        /// <summary>
        /// Gets a boolean value indicating whether cancelling has been requested.
        /// </summary>
        bool IsCancelled { get; }

        /// <summary>
        /// Gets the ratio of the current progression (based on targets' preparation and process) to the total workload.
        /// 
        /// To retrieve a percentage, multiply it by 100.
        /// 
        /// </summary>
        double ProgressionPercent { get; }

        /// <summary>
        /// Gets the current progression (based on targets' preparation and process) workload.
        /// </summary>
        double Progression { get; }

        /// <summary>
        /// Gets the defined processing maximum.
        /// </summary>
        double Maximum { get; }

        /// <summary>
        /// Gets the current pipeline step.
        /// </summary>
        string Step { get; }

        /// <summary>
        /// Runs the agent scheduler.
        /// 
        /// (blocking, should be called in a dedicated thread)
        /// 
        /// </summary>
        void Run();

        /// <summary>
        /// Interrupts the current scheduling (and interrupt threads used for computing).
        /// </summary>
        void Cancel();

        /// <summary>
        /// Add a new preparation unit, a target with a specific scale.
        /// </summary>
        /// <param name="target">The target concerned.</param>
        /// <param name="scale">The scale to prepare.</param>
        void SchedulePrepare(ITarget target, uint scale);

        /// <summary>
        /// Same as the overload without priority, with an explicit scheduling priority for this
        /// unit.
        /// </summary>
        void SchedulePrepare(ITarget target, uint scale, int priority);

        /// <summary>
        /// Add a new processing unit, a target with a specific scale and a specific region.
        /// </summary>
        /// <param name="target">The target concerned.</param>
        /// <param name="scale">The scale to prepare.</param>
        /// <param name="region">The output region to prepare.</param>
        void ScheduleProcess(ITarget target, uint scale, IRegion region, int priority);
        /// <summary>
        /// Processes the whole output at the given scale, with no region or priority.
        /// </summary>
        void ScheduleProcess(ITarget target, uint scale);
    }

    /// <summary>
    /// Opaque handle to a native filter that is passed through to the engine.
    /// </summary>
    public interface IFilter
    {
        IntPtr NativeFilter { get;}
    }

    public interface IProgress
    {
        /// <summary>
        /// Event raised when the progress changes.
        /// </summary>
        event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// Event raised when the step changes.
        /// </summary>
        event StepChangedHandler StepChanged;

        /// <summary>
        /// Gets the current progress.
        /// </summary>
        double CurrentProgress { get; }

        /// <summary>
        /// Gets the maximum progress.
        /// </summary>
        double MaximumProgress { get; }

        /// <summary>
        /// Gets the current step.
        /// </summary>
        string CurrentStep { get; }

        /// <summary>
        /// Gets the ratio of the current progression to the progression maximum.
        /// 
        /// To get the percentage, multiply it by 100.
        /// 
        /// </summary>
        double CurrentProgressPercent { get; }

        /// <summary>
        /// Cancels the correction.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Verifies if the correction is not cancelled.
        /// </summary>
        /// <returns>cancel state</returns>
        bool TestCancel();        
    }

    /// <summary>
    ///  NB: This interface differs from <see cref="ITarget"/> only because it doesn't implements <see cref="IDisposable"/>
    /// because these functionnalities are not need for the Synchronious.
    /// As a result, If you may need to dispose it, maybe the architecture of the Engine is not suitable for this interface
    /// and you should use the <see cref="IAgentRunner"/>. 
    /// </summary>
    public interface ISynchronousTarget
    {
        /// <summary>
        /// Applies the correction filter to the selected region (x, y, w, h).
        /// </summary>
        /// <param name="left">The target region's left border.</param>
        /// <param name="top">The target region's top border.</param>
        /// <param name="pixelData">The target region's pixel data.</param>
        /// <returns>boolean true if no error</returns>
        bool ComputeOutputImage(uint left, uint top, ref IPixelData pixelData);

        /// <summary>
        /// Applies the correction filter to the selected region (x, y, w, h), at the scale.
        /// </summary>
        /// <param name="scale">The desired scale.</param>
        /// <param name="left">The target region's left border.</param>
        /// <param name="top">The target region's top border.</param>
        /// <param name="pixelData">The target region's pixel data.</param>
        /// <returns>boolean true if no error</returns>
        bool ComputeOutputImage(uint scale, uint left, uint top, ref IPixelData pixelData);

        /// <summary>
        /// Applies the correction filter to the selected region (x, y, w, h).
        /// </summary>
        /// <param name="left">The target region's left border.</param>
        /// <param name="top">The target region's top border.</param>
        /// <param name="pixelData">The target region's pixel data.</param>
        /// <param name="progress">Allows the progression and cancel process</param>
        /// <returns>boolean true if no error</returns>
        bool ComputeOutputImage(uint left, uint top, ref IPixelData pixelData, IProgress progress);

        /// <summary>
        /// Applies the correction filter to the selected region (x, y, w, h), at the scale.
        /// </summary>
        /// <param name="scale">The desired scale.</param>
        /// <param name="left">The target region's left border.</param>
        /// <param name="top">The target region's top border.</param>
        /// <param name="pixelData">The target region's pixel data.</param>
        /// <param name="progress">Allows the progression and cancel process</param>
        /// <returns>boolean true if no error</returns>
        bool ComputeOutputImage(uint scale, uint left, uint top, ref IPixelData pixelData, IProgress progress);

        /// <summary>
        /// Gets the expected output size, base scale
        /// </summary>
        /// <returns>the expected output size, maybe a zero size when an error occurs</returns>
        Size ComputeOutputSize();

        /// <summary>
        /// Gets the expected output size, by scale parameter
        /// </summary>
        /// <param name="scale">The desired scale.</param>
        /// <returns>the expected output size, maybe a zero size when an error occurs</returns>
        Size ComputeOutputSize(uint scale);
        /// <summary>
        /// New settings take effect on the next ComputeOutputImage call.
        /// </summary>
        void UpdateParameters(IDictionary<string, object> correctionSettings);
    }
    /// <summary>
    /// Asynchronous output of an agent. Results for each scale are fetched after its events fire
    /// and are invalidated by UpdateParameters.
    /// </summary>
    public interface ITarget : IDisposable
    {
        string Name { get; }

        TargetMode Mode { get; }

        /// <summary>
        /// Fires whenever the target's prepared
        /// </summary>
        event TargetPreparedHandler TargetPrepared;

        /// <summary>
        /// Fires whenever the target's processed
        /// </summary>
        event TargetProcessedHandler TargetProcessed;

        /// <summary>
        /// Returns the image for a scale that has already been prepared or processed. The scale
        /// must match one that was scheduled.
        /// </summary>
        Image.IImage GetOutputImage(uint scale);

        void UpdateParameters(IDictionary<string, object> correctionSettings);

        /// <summary>
        /// Returns the error recorded for that scale, the same instance passed to the event
        /// handlers.
        /// </summary>
        EngineException GetError(uint scale);

        /// <summary>
        /// Maps a point between the source and the corrected output at a scale. Returns false when
        /// the point has no counterpart, for example when it is cropped out.
        /// </summary>
        bool ProjectPointFromInputToOutput(uint scale, System.Windows.Point input, out System.Windows.Point output);

        bool ProjectPointFromOutputToInput(uint scale, System.Windows.Point input, out System.Windows.Point output);

        /// <summary>
        /// With prepareOnly true, returns only values known after preparation, not after
        /// processing.
        /// </summary>
        IDictionary<string, object> GetFeedbackValues(uint scale, bool prepareOnly);
    }

    /// <summary>
    /// Current and maximum use the same units, so the ratio current / maximum is the progress
    /// fraction.
    /// </summary>
    public delegate void ProgressChangedHandler(double current, double maximum); 
    public delegate void StepChangedHandler(string step);
    /// <summary>
    /// Tells us why someone asked to correct that particular output
    /// </summary>
    public enum TargetMode
    {
        /// <summary>
        /// Undefined is the default value, 0.
        /// </summary>
        Undefined,
        AsShot,
        Batch,
        Preview,
        QuickPreview,
        /// <summary>
        /// A file output of the batch processing (one per output setting).
        /// </summary>
        TargetOutput,
        /// <summary>
        /// The output of the last module of the pipeline only, as for the as-shot screen-nail.
        /// </summary>
        OutputLastModule
    }

    /// <summary>
    /// When the exception is non-null, the image may not be usable.
    /// </summary>
    public delegate void TargetPreparedHandler(uint scale, Image.IImage image, IDictionary<string, object> correctionSettings, EngineException exception);
    public delegate void TargetProcessedHandler(uint scale, IRegion region, Image.IImage image, IDictionary<string, object> correctionSettings, EngineException exception);
    public delegate void AgentPreparedHandler(string targetName, uint scale, Image.IImage image, IDictionary<string, object> correctionSettings, EngineException exception);
    public delegate void AgentProcessedHandler(string targetName, uint scale, IRegion region, Image.IImage image, IDictionary<string, object> correctionSettings, EngineException exception);

    public delegate void CancellingHandler();
}

/*
 * Drives one engine target for a MultiscaleOutput. Per scale it keeps a priority, a region of
 * interest, the latest rendered image and the settings dictionaries reported by the prepare and
 * process passes. SetupAgentRunner creates the target on first use, subscribes to the runner's
 * callbacks, pushes changed settings and schedules work for each active scale. TargetDidPrepare
 * and TargetDidProcess ignore callbacks for other targets, record feedback, store images and
 * forward results to MultiscaleOutput. Scales are removed at once or marked for delayed removal,
 * which completes when another scale's result arrives. Locks are taken in the order
 * scalePriorities, then scalesToRemove, then the other dictionaries.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PelveNex;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Logger.Extension;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;

#endregion

namespace LandeZa.OpticsPro.Preview
{
    class TargetOutput : IDisposable
    {
        #region Private Members

        /// <summary>
        /// A new guid per instance; its string names the engine target, and the runner's callbacks,
        /// which are shared by all targets, are matched against it.
        /// </summary>
        private readonly Guid targetGuid = Guid.NewGuid();
        private readonly IFilter filter;
        /// <summary>
        /// Per scale, the settings dictionaries last reported by the prepare and process passes.
        /// After removal, the scale 0 entry survives with only Process cleared.
        /// </summary>
        private readonly Dictionary<uint, PrepareProcessPair> feedbackValues = new Dictionary<uint, PrepareProcessPair>();
        private readonly Dictionary<uint, WrappedImage> images = new Dictionary<uint, WrappedImage>();
        private readonly Dictionary<uint, IRegion> rois = new Dictionary<uint, IRegion>();
        /// <summary>
        /// Keys are the registered scales; values are the priorities passed to the runner when
        /// scheduling.
        /// </summary>
        private readonly Dictionary<uint, int> scalePriorities = new Dictionary<uint, int>();
        /// <summary>
        /// Scales marked by RemoveScaleDelayed. They stay in scalePriorities but are hidden from
        /// Scales until TargetDidProcess removes them.
        /// </summary>
        private readonly HashSet<uint> scalesToRemove = new HashSet<uint>();
        private readonly MultiscaleOutput multiscaleOutput;

        private ITarget target;
        /// <summary>
        /// Hash of the settings last given to the target, compared in SetupAgentRunner so
        /// UpdateParameters runs only on a change.
        /// </summary>
        private long settingsHash;
        private bool isDisposed;
        #endregion

        #region Ctor
        public TargetOutput(MultiscaleOutput multiscaleOutput, IFilter filter)
        {
            if (multiscaleOutput == null)
            {
                throw new ArgumentNullException("multiscaleOutput");
            }
            this.filter = filter;
            this.multiscaleOutput = multiscaleOutput;
        }
        #endregion

        #region Public events

        public event ScaleChangedHandler ScaleChanged;
        #endregion

        #region Public prop

        public Dictionary<uint, PrepareProcessPair> FeedbackValues
        {
            get { return feedbackValues; }
        }

        public Dictionary<uint, WrappedImage> Images
        {
            get { return images; }
        }
        #endregion

        #region Internal prop

        internal IEnumerable<uint> Scales
        {
            get
            {
                lock (scalePriorities)
                {
                    lock (scalesToRemove)
                    {
                        // A snapshot array is returned so callers can enumerate it without holding
                        // the locks. For example, keys {0,1,2} with 2 pending removal yield {0,1}.
                        return scalePriorities.Keys.Except(scalesToRemove).ToArray();
                    }
                }
            }
        }

        #endregion

        #region Internal method

        internal void SetRoi(uint scale, IRegion roi)
        {
            if (roi == null)
            {
                throw new ArgumentNullException();
            }
            lock (rois)
            {
                rois[scale] = roi;
            }
        }

        /// <summary>
        /// Returns null when no region was set for the scale; SetupAgentRunner throws on that for a
        /// scale it schedules.
        /// </summary>
        internal IRegion GetRoi(uint scale)
        {
            lock (rois)
            {
                IRegion region;
                return rois.TryGetValue(scale, out region) ? region : null;
            }
        }

        /// <summary>
        /// The region is disposed only if it implements IDisposable.
        /// </summary>
        private void RemoveRoi(uint scale)
        {
            lock (rois)
            {
                IRegion region;
                if (rois.TryGetValue(scale, out region))
                {
                    rois.Remove(scale);
                    var disposable = region as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only for a scale that was not registered. Re-adding a scale pending delayed
        /// removal cancels that removal, updates its priority and raises Added again, because it
        /// had vanished from Scales. A registered scale that is not pending just gets the new
        /// priority, with no event.
        /// </summary>
        internal bool AddScale(uint scale, int priority)
        {
            lock (scalePriorities)
            {
                bool cancel = RemoveScaleDelayedCancel(scale);
                if (!scalePriorities.ContainsKey(scale))
                {
                    scalePriorities.Add(scale, priority);
                    OnScaleChanged(ScaleChangedMode.Added, scale);
                    return true;
                }
                scalePriorities[scale] = priority;
                if (cancel)
                {
                    OnScaleChanged(ScaleChangedMode.Added, scale);
                }
                return false;
            }
        }

        /// <summary>
        /// Drops feedback, region and image for the scale, clears any pending mark, then raises
        /// Removed; returns false if the scale was not registered. It also runs from
        /// TargetDidProcess while that method holds scalePriorities and scalesToRemove; C# monitors
        /// are reentrant on the same thread.
        /// </summary>
        internal bool RemoveScale(uint scale)
        {
            lock (scalePriorities)
            {
                if (scalePriorities.Remove(scale))
                {
                    lock (feedbackValues)
                    {
                        // Unload the 0 scale
                        if (scale == 0 && feedbackValues.ContainsKey(0))
                        {
                            feedbackValues[0].Process = null;
                        }
                        else
                        {
                            feedbackValues.Remove(scale);
                        }
                    }
                    RemoveRoi(scale);
                    InvalidateImage(scale);
                    RemoveScaleDelayedCancel(scale);
                    OnScaleChanged(ScaleChangedMode.Removed, scale);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only marks the scale; it keeps its image until a processed result for another scale
        /// arrives. Returns false for an unregistered scale.
        /// </summary>
        internal bool RemoveScaleDelayed(uint scale)
        {
            lock (scalePriorities)
            {
                lock (scalesToRemove)
                {
                    if (scalePriorities.ContainsKey(scale))
                    {
                        scalesToRemove.Add(scale);
                        return true;
                    }
                }
            }
            return false;
        }

        private bool RemoveScaleDelayedCancel(uint scale)
        {
            lock (scalesToRemove)
            {
                return scalesToRemove.Remove(scale);
            }
        }

        private void InvalidateImage(uint scale)
        {
            lock (images)
            {
                WrappedImage image;
                if (images.TryGetValue(scale, out image))
                {
                    // Holders of this WrappedImage can see through IsValid that it is stale; the
                    // image itself is not disposed here.
                    image.IsValid = false;
                    images.Remove(scale);
                }
            }
        }

        private void AddTarget(Agent agent, ICorrectionSettings settings)
        {
            // The settings hash is recorded at creation so the first SetupAgentRunner call does
            // not push the same settings again.
            target = agent.AddTarget(targetGuid.ToString(), (TargetMode)multiscaleOutput.OutputMode, settings, filter);
            settingsHash = settings.ComputeHash();
        }

        /// <summary>
        /// Handles prepare results. Cancellations are dropped silently, and other engine errors are
        /// logged and reported to the preview. On success the prepared settings are stored and
        /// Process is reset, since an earlier process result no longer matches them.
        /// </summary>
        private void TargetDidPrepare(Guid guid, uint scale, IRegion region, IImage image, Dictionary correctionSettings, ICorrectionSettings sourceSettings, EngineException exception)
        {
            if (guid != targetGuid)
            {
                return;
            }

            if (exception != null)
            {
                if (exception.StatusCode != EngineStatusCode.ExecutionCancel)
                {
                    Log.Helper.Preview().Debug(exception, "Engine exception reported in TargetDidPrepare ({0} - {1})", exception.StatusCode, exception.Message);
                    multiscaleOutput.CorrectionGroup.Preview.OnPreviewError(exception);
                }
                return;
            }
            lock (feedbackValues)
            {
                PrepareProcessPair pair;
                if (!feedbackValues.TryGetValue(scale, out pair))
                {
                    pair = new PrepareProcessPair();
                    feedbackValues[scale] = pair;
                }
                pair.Process = null;
                pair.Prepare = correctionSettings;
            }
            // These checks only log; execution continues either way.
            if (isDisposed)
            {
                Log.Helper.Preview().Warn("TargetOutput already disposed");
            }
            if (image == null)
            {
                Log.Helper.Preview().Warn("IImage parameter is null");
            }
            if (multiscaleOutput == null)
            {
                Log.Helper.Preview().Warn("multiscaleOutput is null");
            }

            try
            {
                // An empty region is passed as Rectangle.Empty, otherwise its first rectangle.
                // Failures are logged and rethrown to the runner.
                multiscaleOutput.OnTargetPrepared(scale, image, sourceSettings, region.IsEmpty ? Rectangle.Empty : region.GetRect(0));
            }
            catch (Exception ex)
            {
                Log.Helper.Preview().Error(ex, "OnTargetPrepared failed");
                throw;
            }
             // The message is supplied as a delegate, so it is built only if the logger invokes
             // it.
             Log.Helper.Preview().Debug(() =>
             {
                 PrepareProcessPair v;
                 return FeedbackValues.TryGetValue(scale, out v) ? string.Format("[Feedback values] [TargetDidPrepare] [Scale:{0}] {1}\n{2}", scale, guid, ObjectToString(v.Prepare)) : string.Empty;
             });
        }

        /// <summary>
        /// Handles process results: it records feedback, stores the image, completes pending
        /// delayed removals and forwards the result to MultiscaleOutput.
        /// </summary>
        private void TargetDidProcess(Guid guid, uint scale, IRegion region, IImage image, Dictionary correctionSettings, ICorrectionSettings sourceSettings, EngineException exception, TimeSpan processingDuration, long sequenceId)
        {
            if (guid != targetGuid)
            {
                return;
            }

            int priority;
            lock (scalePriorities)
            {
                if (!scalePriorities.TryGetValue(scale, out priority))
                {
                    // Int32.MinValue only marks, in the log line, a scale that is no longer
                    // registered.
                    priority = Int32.MinValue;
                }
            }
            Log.Helper.Preview().Debug("{0:ss\\:fff}s to process {1} target {2} at scale {3} - priority {4} - region {5}", processingDuration, multiscaleOutput.OutputMode, targetGuid, scale, priority, region);

            if (exception != null)
            {
                if (exception.StatusCode != EngineStatusCode.ExecutionCancel)
                {
                    Log.Helper.Preview().Debug(exception, "Engine exception reported in TargetDidProcess ({0} - {1})", exception.StatusCode, exception.Message);
                    // Errors are reported only while the scale is still registered, so failures
                    // for removed scales do not reach the preview.
                    lock (scalePriorities)
                    {
                        if (scalePriorities.ContainsKey(scale))
                        {
                            multiscaleOutput.CorrectionGroup.Preview.OnPreviewError(exception);
                        }
                    }
                }
                return;
            }

            lock (feedbackValues)
            {
                PrepareProcessPair pair;
                if (feedbackValues.TryGetValue(scale, out pair))
                {
                    pair.Process = correctionSettings;
                }
                else
                {
                    Log.Helper.Preview().Info("TargetDidProcess: feedbackValues at scale {0} not found", scale);
                }
            }
            lock (scalePriorities)
            {
                lock (images)
                {
                    // Images are stored only for scales in Scales, so results for removed or
                    // pending scales are discarded.
                    if (Scales.Contains(scale))
                    {
                        images[scale] = new WrappedImage(image, sequenceId);
                    }
                }
                lock (scalesToRemove)
                {
                    if (scalesToRemove.Any())
                    {
                        // The set is copied because RemoveScale removes entries from
                        // scalesToRemove during the loop.
                        var localScalesToRemove = new HashSet<uint>(scalesToRemove);
                        foreach (uint scaleToRemove in localScalesToRemove)
                        {
                            // A pending scale is removed only if it is not the scale just
                            // processed, and either other images exist or it has none. This keeps
                            // the last image until a replacement arrives. For example, with images
                            // {1}, scale 1 pending and a result for scale 2: if 2 was stored,
                            // images become {1,2} and scale 1 is removed; if not, scale 1 is kept.
                            if (scale != scaleToRemove && (images.Count > 1 || !images.ContainsKey(scaleToRemove)))
                            {
                                RemoveScale(scaleToRemove);
                            }
                        }
                    }
                }
            }

            if (multiscaleOutput.OutputMode == OutputMode.Thumbnail)
            {
                // In thumbnail mode, whatever the preview's PreviewException currently holds is
                // passed to OnPreviewError after each process result.
                multiscaleOutput.CorrectionGroup.Preview.OnPreviewError(multiscaleOutput.CorrectionGroup.Preview.PreviewException);
            }

            try
            {
                // Unlike the prepare path, an empty region is not mapped to Rectangle.Empty here.
                multiscaleOutput.OnTargetProcessed(scale, image, sourceSettings, region.GetRect(0));
            }
            catch (Exception ex)
            {
                Log.Helper.Preview().Error(ex, "OnTargetProcessed failed");
                throw;
            }
        Log.Helper.Preview().Debug(() =>
            {
                PrepareProcessPair v;
                return FeedbackValues.TryGetValue(scale, out v) ? string.Format("[Feedback values] [TargetDidProcess] [Scale:{0}] {1}\n{2}", scale, guid, ObjectToString(v.Process)) : string.Empty;
            });
        }

        /// <summary>
        /// Returns whether any prepare or process job was scheduled.
        /// </summary>
        internal bool SetupAgentRunner(PreviewAgentRunner agentRunner, ICorrectionSettings settings, ScheduleMode scheduleMode)
        {
            bool scheduled = false;

            if (target == null)
            {
                AddTarget(agentRunner.Agent, settings);
            }

            agentRunner.TargetProcessed += TargetDidProcess;
            agentRunner.TargetPrepared += TargetDidPrepare;

            var hash = settings.ComputeHash();
            // Parameters are pushed to the target only when the settings hash differs from the
            // last one sent.
            if (hash != settingsHash)
            {
                target.UpdateParameters(settings);
                settingsHash = hash;
            }

            lock (scalePriorities)
            {
                // Scales in ascending order, taken from the Scales snapshot, so pending scales are
                // skipped.
                var newScalePriorities = Scales.OrderBy(e => e);
                // If any scale is registered but 0 is not active, and prepare was requested, scale
                // 0 is prepared with a full region. For example, with Scales {2,3}, scale 0 is
                // prepared first, then scales 2 and 3.
                if (scalePriorities.Any() && !newScalePriorities.Contains(0u) && (scheduleMode & ScheduleMode.Prepare) == ScheduleMode.Prepare)
                {
                    Log.Helper.Preview().Trace("SchedulePrepare => Scale: {0} / Guid: {1}", 0, targetGuid);
                    agentRunner.SchedulePrepare(target, 0);
                    agentRunner.AddSettingsMapping(targetGuid, settings, 0, PelveNex.CorrectionEngine.Engine.Region.FullRoi);
                    scheduled = true;
                }
                foreach (uint scale in newScalePriorities)
                {
                    var roi = GetRoi(scale);
                    if (roi != null)
                    {
                        Log.Helper.Preview().Trace("Initialize target => Image: {0} (Size: {1}x{2}) / Priority: {3} / Mode: {4} / Filter: {5} / Scale: {6} / Roi: {7} / Guid: {8}"
                            , multiscaleOutput.CorrectionGroup.Preview.SourceItem.Name
                            , multiscaleOutput.CorrectionGroup.Preview.SourceImageCroppedSize.Width
                            , multiscaleOutput.CorrectionGroup.Preview.SourceImageCroppedSize.Height
                            , multiscaleOutput.CorrectionGroup.Preview.PreviewPriority
                            , multiscaleOutput.OutputMode
                            , multiscaleOutput.CorrectionGroup.Filter == null ? "NONE" : multiscaleOutput.CorrectionGroup.Filter.Name
                            , scale
                            , roi.IsEmpty ? "FULL" : roi.GetRect(0).ToString()
                            , targetGuid);
                        agentRunner.AddSettingsMapping(targetGuid, settings, scale, roi);
                        if ((scheduleMode & ScheduleMode.Prepare) == ScheduleMode.Prepare)
                        {
                            Log.Helper.Preview().Trace("SchedulePrepare => Scale: {0} / Guid: {1}", scale, targetGuid);
                            // The priority comes from scalePriorities, the value most recently set
                            // by AddScale.
                            agentRunner.SchedulePrepare(target, scale, scalePriorities[scale]);
                            scheduled = true;
                        }

                        if ((scheduleMode & ScheduleMode.Process) == ScheduleMode.Process)
                        {
                            Log.Helper.Preview().Trace("ScheduleProcess => Scale: {0} / Guid: {1}", scale, targetGuid);
                            agentRunner.ScheduleProcess(target, scale, roi, scalePriorities[scale]);
                            scheduled = true;
                        }
                    }
                    else
                    {
                        // Every scheduled scale needs a region from SetRoi first; this throws
                        // after any earlier scales in the loop were already scheduled.
                        throw new Exception("Invalid Roi");
                    }
                }
            }

            return scheduled;
        }

        private void OnScaleChanged(ScaleChangedMode mode, uint scale)
        {
            var handler = ScaleChanged;
            if (handler != null)
            {
                handler(mode, scale);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Set first so that late prepare callbacks log a warning.
            isDisposed = true;
            lock (scalePriorities)
            {
                var localScalePriorities = new List<uint>(scalePriorities.Keys);
                foreach (uint scale in localScalePriorities)
                {
                    RemoveRoi(scale);
                    InvalidateImage(scale);
                    RemoveScale(scale);
                }
                // Every scale and image should be gone after the loop; if not, Dispose throws
                // before the target is released.
                if (images.Any() || scalePriorities.Any())
                {
                    throw new ObjectDisposedException("Target not disposed properly");
                }

                // Regions set for scales that were never registered are not reached by the scale
                // loop, so they are removed here.
                lock (rois)
                {
                    var localRois = new Dictionary<uint, IRegion>(rois);
                    foreach (uint roi in localRois.Keys)
                    {
                        RemoveRoi(roi);
                    }
                }
                rois.Clear();
                feedbackValues.Clear();
            }

            // Handlers are dropped so subscribers are no longer held or notified.
            ScaleChanged = null;

            DisposeTarget();
        }

        #endregion

        /// <summary>
        /// Formats feedback for debug logs. Arrays are joined with spaces, Dictionary entries
        /// become key=value lines inside braces, formatted recursively, and null yields null.
        /// </summary>
        private string ObjectToString(object obj)
        {
            if (obj is object[])
            {
                return string.Join(" ", ((object[])obj).Select(ObjectToString));
            }
            if (obj is Dictionary)
            {
                return 
                " {\n"
                + string.Join("\n", ((Dictionary)obj).Select(x => string.Format("{0}={1}", x.Key, ObjectToString(x.Value))))
                + "\n}\n";
            }
            return obj == null ? null : obj.ToString();
        }

        private void DisposeTarget()
        {
            if (target != null)
            {
                // The target is detached from the agent before it is disposed; nulling the field
                // makes a second call do nothing.
                multiscaleOutput.CorrectionGroup.Preview.Agent.RemoveTarget(target);
                target.Dispose();
                target = null;
            }
        }

        /// <summary>
        /// Forwards the image members to the engine IImage and adds the sequence id of the process
        /// result plus a validity flag that InvalidateImage clears.
        /// </summary>
        internal class WrappedImage : ITargetImage
        {
            private readonly IImage image;

            public WrappedImage(IImage image, long sequenceId)
            {
                this.image = image;
                IsValid = true;
                SequenceId = sequenceId;
            }

            #region ITargetImage Members

            public long SequenceId { get; private set; }
            public IImage Image
            {
                get { return image; }
            }
            public bool IsValid { get; internal set; }

            #endregion

            public bool Save(string path, FileFormat format, ISaveImageOptions options)
            {
                return image.Save(path, format, options);
            }

            public bool Save(IImage preview, IImage thumbnail, string path, FileFormat format, ISaveImageOptions options)
            {
                return image.Save(preview, thumbnail, path, format, options);
            }

            public BitmapSource ToWrappedBitmapSource()
            {
                return image.ToWrappedBitmapSource();
            }

            public bool GetColorAtPoint(uint x, uint y, IColorSpace targetColorSpace, out PelveNex.Color color)
            {
                return image.GetColorAtPoint(x, y, targetColorSpace, out color);
            }

            public bool GetColorAtPoint(uint x, uint y, uint radius, IColorSpace targetColorSpace, out PelveNex.Color color, out uint numberOfPixels)
            {
                return image.GetColorAtPoint(x, y, radius, targetColorSpace, out color, out numberOfPixels);
            }

            public BitmapSource ToBitmapSource()
            {
                return image.ToBitmapSource();
            }

            public BitmapSource ToBitmapSource(System.Windows.Rect subRegion)
            {
                return image.ToBitmapSource(subRegion);
            }

            public BitmapSource ToBitmapSource(PixelFormat pixelFormat)
            {
                return image.ToBitmapSource(pixelFormat);
            }

            public BitmapSource ToBitmapSource(System.Windows.Rect subRegion, PixelFormat pixelFormat)
            {
                return image.ToBitmapSource(subRegion, pixelFormat);
            }

            public IPixelFormat Format
            {
                get { return image.Format; }
            }

            public nint NativeImage
            {
                get 
                { 
                    return image.NativeImage;
                }
            }

            public uint Width
            {
                get { return image.Width; }
            }
            
            public uint Height
            {
                get { return image.Height; }
            }
            
            public uint WidthCropped
            {
                get { return image.WidthCropped; }
            }
            
            public uint HeightCropped
            {
                get { return image.HeightCropped; }
            }

            public IExif Exif
            {
                get { return image.Exif; }
                set { image.Exif = value; }
            }

            public IColorSpace ColorSpace
            {
                get { return image.ColorSpace; }
            }

            #region IDisposable Members

            public void Dispose()
            {
                // Disposing the wrapper disposes the underlying engine image; InvalidateImage does
                // not do this.
                image.Dispose();
            }

            #endregion
        }
        
        /// <summary>
        /// Settings dictionaries from the prepare and process passes of one scale; either may be
        /// null.
        /// </summary>
        internal class PrepareProcessPair
        {
            #region Properties

            public Dictionary Prepare { get; set; }
            public Dictionary Process { get; set; }

            #endregion
        }

    }
}

/*
 * Wraps one target output of a correction group for a single output mode. It exposes that output's
 * images at several scales, its merged feedback values, its regions of interest and its output
 * size, and forwards its notifications as events. A scale value k stands for an image downscaled
 * by 2^k, so scale 0 is full resolution. The group creates it, and AddScale registers scales.
 * SetupAgentRunner hands the target output to the preview's agent runner. The internal callbacks
 * OnTargetPrepared and OnTargetProcessed update the size and raise the events. Dispose detaches
 * the handlers and disposes the target output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Preview;

using PelveNex;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace LandeZa.OpticsPro.Preview {
    [DebuggerDisplay("OutputMode={outputMode,nq}, TargetScales={SupportedScales)}", Name = "MultiscaleOutput")]
    class MultiscaleOutput : IMultiscaleOutput {
        private readonly OutputMode outputMode;
        private readonly CorrectionGroup correctionGroup;
        private readonly MultiscaleDictionary multiscaleDictionary;
        private readonly TargetOutput targetOutput;
        private Size outputSize;
        /// <summary>
        /// targetOutputLock serialises scale changes and runner setup made through this wrapper;
        /// image and scale reads lock the target output's own collections instead, so they do not
        /// wait on it.
        /// </summary>
        private readonly object targetOutputLock = new object();
        private readonly object outputSizeLock = new object();

        public event MultiscaleProcessedHandler TargetProcessed;
        public event MultiscaleProcessedHandler TargetPrepared;
        public event FeedbackValuesUpdatedHandler FeedbackValuesUpdated;
        public event OutputSizeChangedHandler OutputSizeChanged;
        public event ScaleChangedHandler ScaleChanged;
        public event RoiChangedHandler RoiChanged;

        internal MultiscaleOutput(CorrectionGroup correctionGroup, OutputMode outputMode, IFilter filter) {
            this.correctionGroup = correctionGroup;
            this.outputMode = outputMode;
            this.targetOutput = new TargetOutput(this, filter);

            this.targetOutput.ScaleChanged += OnScaleChanged;
            this.multiscaleDictionary = new MultiscaleDictionary(this.targetOutput);
            // The source's metadata gives an initial size before any image arrives. A missing
            // width or height becomes 0, and a source that is not an IDopMetadataHolder throws
            // InvalidCastException.
            if (correctionGroup.Preview.SourceItem.Source != null) {
                var metadataProvider = ((IDopMetadataHolder)correctionGroup.Preview.SourceItem.Source).Metadata;
                if (metadataProvider != null) {
                    OutputSize = new Size((int)(metadataProvider.Width ?? 0), (int)(metadataProvider.Height ?? 0));
                }
            }

            this.IsEnabled = true;
        }

        public IDictionary<string, object> FeedbackValues => multiscaleDictionary;

        public IEnumerable<Tuple<uint, ITargetImage>> Images {
            get {
                // Returns a copy of the full images dictionary
                if (targetOutput==null) {
                    return Enumerable.Empty<Tuple<uint, ITargetImage>>();
                }
                lock (targetOutput.Images) {
                    // ToList runs inside the lock, so the caller gets a list ordered from finest
                    // to coarsest scale, with invalid images left out, that it can enumerate after
                    // the lock is released without racing later changes to the dictionary.
                    return
                        targetOutput.Images.OrderBy(output => output.Key)
                                    .Where(output => output.Value.IsValid)
                                    .Select(output => new Tuple<uint, ITargetImage>(output.Key, output.Value))
                                    .ToList();
                }
            }
        }

        public bool HasScale(uint scale) {
            lock (targetOutput.Scales) {
                return targetOutput.Scales.Contains(scale);
            }
        }

        public void SetRoi(uint scale, IRegion roi) {
            this.targetOutput.SetRoi(scale, roi);
            OnRoiChanged(scale, roi);
        }

        public IRegion GetRoi(uint scale) {
            return this.targetOutput.GetRoi(scale);
        }

        public OutputMode OutputMode => outputMode;

        public Size OutputSize {
            get {
                return outputSize;
            }
            // The size changes and the event is raised only when the value differs, and handlers
            // run while outputSizeLock is held.
            private set {
                lock(outputSizeLock){
                    if (this.outputSize != value) {
                        this.outputSize = value;
                        OnOutputSizeChanged(value);
                    }
                }
            }
        }

        public uint LowestScale {
            get {
                lock (targetOutput.Scales) {
                    // With no scales the result is 0. Otherwise the largest scale number is
                    // returned, which is the coarsest image: with scales 0, 1 and 3 registered,
                    // the result is 3.
                    if (!targetOutput.Scales.Any()) {
                        return 0U;
                    }
                    return targetOutput.Scales.Max();
                }
            }
        }

        public bool IsEnabled { get; set; }

        internal CorrectionGroup CorrectionGroup => correctionGroup;

        private string SupportedScales {
            get { return string.Join(",", targetOutput.Scales); }
        }

        internal void AddScale(uint scale, int priority) {
            lock(targetOutputLock){
                targetOutput.AddScale(scale, priority);
            }
        }

        public void RemoveScale(uint scale) {
            lock(targetOutputLock){
                targetOutput.RemoveScale(scale);
            }
        }

        public void RemoveScaleDelayed(uint scale) {
            lock(targetOutputLock){
                targetOutput.RemoveScaleDelayed(scale);
            }
        }

        public ITargetImage GetImage(uint scale) {
            if (targetOutput==null) {
                return null;
            }

            lock (targetOutput.Images) {
                TargetOutput.WrappedImage wrappedImage;
                // A missing scale leaves wrappedImage null, which is what the caller gets.
                targetOutput.Images.TryGetValue(scale, out wrappedImage);
                return wrappedImage;
            }
        }

        public PelveNex.Color? GetColor(uint fullScaleX, uint fullScaleY, uint radius, IColorSpace destColorSpace) {

            lock (targetOutput.Images) {
                // Valid images are tried from finest to coarsest, and the first one that can
                // supply a color decides the result. The point and radius are converted into each
                // image's coordinates: at scale 2, point (1000, 600) with radius 10 becomes (250,
                // 150) with radius 2.
                foreach (KeyValuePair<uint, TargetOutput.WrappedImage> landezaImage in targetOutput.Images.Where(k=>k.Value.IsValid).OrderBy(s => s.Key)) {
                    uint x = fullScaleX/(uint)(1 << (int)landezaImage.Key);
                    uint y = fullScaleY/(uint)(1 << (int)landezaImage.Key);
                    uint scaledRadius = radius >> (int)landezaImage.Key;
                    if (destColorSpace == null) {
                        // A null color space is replaced once by the source image's, and the
                        // replacement stays for the remaining images.
                        destColorSpace = correctionGroup.Preview.Agent.GetSourceImage().ColorSpace;
                    }
                    PelveNex.Color color;
                    uint colorScale;
                    if (landezaImage.Value.GetColorAtPoint(x, y, scaledRadius, destColorSpace, out color, out colorScale)) {
                        return color;
                    }
                }
            }
            // Null means no valid image could supply a color at that point.
            return null;
        }

        internal void OnTargetPrepared(uint scale, IImage image, ICorrectionSettings sourceSettings, System.Drawing.Rectangle roi) {
            if (image != null) {
                // Only a full-resolution image updates the output size, since UpdateOutputSize
                // ignores every other scale.
                UpdateOutputSize(scale, image);
            }
            // Feedback listeners receive the merged dictionary before TargetPrepared handlers run.
            OnFeedbackValuesUpdated(UpdateSource.Prepare);

            TargetPrepared?.Invoke(this, scale, sourceSettings, roi);
        }

        internal void OnTargetProcessed(uint scale, IImage image, ICorrectionSettings sourceSettings, System.Drawing.Rectangle roi) {
            if (this.CorrectionGroup.Preview.IsPreviewCancelled) {
                //if the preview is being cancelled, we can't aford storing values that would corrupt a new refresh
                return;
            }
            OnFeedbackValuesUpdated(UpdateSource.Process);

            TargetProcessed?.Invoke(this, scale, sourceSettings, roi);
        }

        private void OnFeedbackValuesUpdated(UpdateSource updateSource) {
            FeedbackValuesUpdated?.Invoke(multiscaleDictionary, updateSource);
        }

        private void OnOutputSizeChanged(Size size) {
            OutputSizeChanged?.Invoke(this, size);
        }

        public void Dispose() {
            this.FeedbackValuesUpdated = null;
            // The handler on the target output is removed before that output is disposed, so later
            // scale changes are no longer forwarded to this object's listeners.
            this.targetOutput.ScaleChanged -= OnScaleChanged;
            this.targetOutput.Dispose();
            TargetProcessed = null;
            ScaleChanged = null;
            OutputSizeChanged = null;
            RoiChanged = null;
        }

        internal bool SetupAgentRunner(PreviewAgentRunner agentRunner, ICorrectionSettings settings, ScheduleMode scheduleMode) {
            // A disabled output is skipped without touching the runner, and the false result tells
            // the group that this output did not use it.
            if (!IsEnabled) {
                return false;
            }
            lock (targetOutputLock) {
                return targetOutput.SetupAgentRunner(agentRunner, settings, scheduleMode);
            }
        }

        private void UpdateOutputSize(uint scale, IImage image) {
            if (scale != 0) return;
            OutputSize = new Size((int)image.Width, (int)image.Height);
        }

        private void OnScaleChanged(ScaleChangedMode mode, uint scale) {
            ScaleChanged?.Invoke(mode, scale);
        }

        private void OnRoiChanged(uint scale, IRegion roi) {
            RoiChanged?.Invoke(scale, roi);
        }
    }
}

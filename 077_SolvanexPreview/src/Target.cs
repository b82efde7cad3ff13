/*
 * A preview target that registers with its preview agent lazily: the first RequestFeedbackValues
 * or RequestProcess registers it, and Dispose unregisters only if that happened. UpdateRequest,
 * OnEngineTargetPrepared and OnEngineTargetProcessed take engine results and raise
 * FeedbackValuesChanged and TargetProcessed. Errors are sticky: the first EngineException is kept
 * in LastException, replaces later ones and suppresses feedback events until ResetException clears
 * it. Scale and region come from the ITargetRequest. UpdateRequest resizes that request from the
 * image before forwarding to OnEngineTargetPrepared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Threading;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using Solvanex.Preview.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;
using TargetProcessedHandler = Solvanex.Preview.Interfaces.TargetProcessedHandler;

namespace Solvanex.Preview
{
    internal class Target : IInternalTarget
    {
        private readonly IPreviewAgent previewAgent;
        private readonly ITargetRequest request;
        private readonly LandeZa.OpticsPro.Interfaces.ICorrectionSettings settings;

        /// <summary>
        /// Hash from the last call of TryGetUpdatedSettings that returned true; it starts at 0.
        /// </summary>
        private long lastValidatedSettingsHash;
        /// <summary>
        /// Set on the first request; Dispose reads it to decide whether to unregister.
        /// </summary>
        private bool isRegistered;

        public Target([NotNull] IPreviewAgent previewAgent, TargetMode mode, int priority, [NotNull] LandeZa.OpticsPro.Interfaces.ICorrectionSettings settings, [NotNull] ITargetRequest request, [NotNull] ICorrectionFilter correctionFilter)
        {
            // Enum.IsDefined rejects integers cast to TargetMode that match no member, and
            // Undefined is rejected explicitly.
            if (mode == TargetMode.Undefined || !Enum.IsDefined(typeof(TargetMode), mode))
            {
                throw new ArgumentException("mode");
            }

            this.previewAgent = previewAgent;
            this.settings = settings;
            this.request = request;

            // A new GUID gives each target a distinct Name, which appears in the log messages.
            Name = Guid.NewGuid().ToString();
            Mode = mode;
            Priority = priority;
            // The cast throws InvalidCastException if the filter object is not an IFilter.
            Filter = (IFilter)correctionFilter.CorrectionFilter;
        }

        public void Dispose()
        {
            if (isRegistered)
            {
                previewAgent.Unregister(this);
            }
        }

        public void RequestFeedbackValues(CancellationToken cancellationToken)
        {
            Log.Helper.Preview().Debug("Requesting feedbackvalues from target {0}", Name);
            RegisterIfNeeded();
            previewAgent.RequestFeedbackValues(this, cancellationToken);
        }

        public void RequestProcess(CancellationToken cancellationToken)
        {
            Log.Helper.Preview().Debug("Requesting process from target {0}", Name);
            RegisterIfNeeded();
            previewAgent.RequestProcess(this, cancellationToken);
        }

        public string Name { get; private set; }

        public TargetMode Mode { get; private set; }

        public int Priority { get; set; }

        public EngineException LastException { get; set; }

        public IFilter Filter { get; private set; }

        public uint RequestedScale
        {
            get { return request.RequestedScale; }
        }

        public IRegion RequestedRegion
        {
            get { return request.RequestedRegion; }
        }

        public event FeedbackValuesUpdatedHandler FeedbackValuesChanged;
        public event TargetProcessedHandler TargetProcessed;

        public void UpdateRequest(uint scale, IImage image, IDictionary<string, object> feedbackValues, EngineException exception)
        {
            // Keeps the first error: an incoming exception is stored only while none is held.
            LastException = LastException ?? exception;

            if (LastException == null)
            {
                // The request recomputes its scale from this size, with the image dimensions cast
                // to int.
                request.UpdateRequest(new System.Drawing.Size((int)image.Width, (int)image.Height));
                OnEngineTargetPrepared(scale, image, feedbackValues, exception);
            }
            else
            {
                Log.Helper.Preview().Debug(LastException, "Received exception in Target.UpdateRequest");
                // On error TargetProcessed still fires, with a null region and the stored
                // exception, so a processing token listening for it gets the error.
                RaiseTargetProcessed(scale, null, image, LastException);
            }
        }

        public void OnEngineTargetPrepared(uint scale, IImage image, IDictionary<string, object> feedbackValues, EngineException exception)
        {
            LastException = LastException ?? exception;

            if (LastException == null)
            {
                // At scale 0 the image size is written into the caller's dictionary. A key that is
                // already present throws instead of being overwritten.
                if (scale == 0)
                {
                    if (feedbackValues.ContainsKey("ImageWidth") || feedbackValues.ContainsKey("ImageHeight"))
                    {
                        throw new InvalidOperationException(string.Format("Keys {0} and/or {1} already exist in feedback values", "ImageWidth", "ImageHeight"));
                    }

                    feedbackValues.Add("ImageWidth", image.Width);
                    feedbackValues.Add("ImageHeight", image.Height);
                }

                RaiseFeedbackValuesChanged(feedbackValues, UpdateSource.Prepare);
            }
            else
            {
                Log.Helper.Preview().Debug(LastException, "Received exception in Target.OnEngineTargetPrepared");
            }
        }

        public void OnEngineTargetProcessed(uint scale, IRegion region, IImage image, IDictionary<string, object> feedbackValues, EngineException exception)
        {
            LastException = LastException ?? exception;

            if (LastException == null)
            {
                RaiseFeedbackValuesChanged(feedbackValues, UpdateSource.Process);
            }
            else
            {
                Log.Helper.Preview().Debug(LastException, "Received exception in Target.OnEngineTargetProcessed");
            }

            // Unlike the feedback event, TargetProcessed fires on both success and error.
            RaiseTargetProcessed(scale, region, image, LastException);
        }

        public void ResetException()
        {
            LastException = null;
        }

        /// <summary>
        /// correctionSettings is always the same settings object; only the return value says
        /// whether it changed. Example: the first call with hash 42 returns true, and a repeat call
        /// with 42 returns false.
        /// </summary>
        public bool TryGetUpdatedSettings(IPreviewSource previewSource, out IDictionary<string, object> correctionSettings)
        {
            correctionSettings = settings;

            var hash = settings.ComputeHash();
            if (hash != lastValidatedSettingsHash)
            {
                lastValidatedSettingsHash = hash;
                return true;
            }

            return false;
        }

        private void RegisterIfNeeded()
        {
            if (!isRegistered)
            {
                // Register runs once per target, and later requests skip it.
                isRegistered = true;
                previewAgent.Register(this);
            }
        }

        private void RaiseFeedbackValuesChanged(IDictionary<string, object> feedbackValues, UpdateSource updateSource)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            var temp = FeedbackValuesChanged;
            if (temp != null)
            {
                temp(feedbackValues, updateSource);
            }
        }

        private void RaiseTargetProcessed(uint scale, IRegion region, IImage image, EngineException exception)
        {
            var temp = TargetProcessed;
            if (temp != null)
            {
                temp(scale, region, image, exception);
            }
        }
    }
}

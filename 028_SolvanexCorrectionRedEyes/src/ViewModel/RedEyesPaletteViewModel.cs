/*
 * Drives the red-eye palette. It mirrors the correction's Active setting, tracks whether
 * processing is under way, and counts detections from the RegionsFeedback value. A change to Mode,
 * Regions or Active marks processing as started. A feedback update from UpdateSource.Process marks
 * it finished and, while the correction is active, recounts the detections. IsGlobalAuto is then
 * recomputed from these values. ControllerInitialized subscribes to FeedbackValuesChanged, and
 * Cleanup removes that subscription.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.UI.Interfaces;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.ViewModel
{
    internal class RedEyesPaletteViewModel : CorrectionToolPaletteViewModelBase<IRedEyesCorrection>
    {
        private bool isProcessing;
        private bool hasDetectedRedEyes;
        private int detectedRedEyes;

        public RedEyesPaletteViewModel(
            IPreviewToolViewModelFactory previewToolViewModelFactory,
            IPreviewTool previewTool) : base(previewToolViewModelFactory, previewTool)
        {
        }

        public override bool Active
        {
            get => Controller.GetValueOrDefault<IRedEyesCorrection, bool>(c => c.Active);
            set => Controller.SetValue<IRedEyesCorrection>(c => c.Active, value, true, true);
        }

        public bool IsProcessing
        {
            get => this.isProcessing;
            // The setter does not recompute IsGlobalAuto. Callers do that through UpdateGlobalAuto
            // or through the detection setters.
            internal set
            {
                this.isProcessing = value;
                this.RaisePropertyChanged(nameof(this.IsProcessing));
            }
        }

        public bool IsAutoRedEyesDetectionMode => Controller.GetValueOrDefault<IRedEyesCorrection, RedEyeLocateMode>(x => x.Mode) == RedEyeLocateMode.DetectedEyes;

        public bool HasDetectedRedEyes
        {
            get => this.hasDetectedRedEyes;
            // Every set raises a change notification and recomputes IsGlobalAuto, even when the
            // value is unchanged.
            private set
            {
                this.hasDetectedRedEyes = value;
                this.RaisePropertyChanged(nameof(this.HasDetectedRedEyes));
                this.UpdateGlobalAuto();
            }
        }

        public int DetectedRedEyes
        {
            get => this.detectedRedEyes;
            private set
            {
                this.detectedRedEyes = value;
                this.RaisePropertyChanged(nameof(this.DetectedRedEyes));
                this.UpdateGlobalAuto();
            }
        }

        public override void Cleanup()
        {
            Controller.FeedbackValuesChanged -= this.OnFeedbackValuesChanged;
            base.Cleanup();
        }

        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            Controller.FeedbackValuesChanged += this.OnFeedbackValuesChanged;

            this.UpdateRedEyesDetectionTip();

            // Processing counts as pending until a RegionsFeedback value exists.
            this.IsProcessing = !Controller.HasFeedbackValue<IRedEyesCorrection>(x => x.RegionsFeedback);
            this.UpdateGlobalAuto();
        }

        protected override void ControllerValueChanged(System.Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(IRedEyesCorrection) == correctionType)
            {
                if (propertyName == nameof(IRedEyesCorrection.Mode))
                {
                    this.IsProcessing = true;
                    // A mode change can alter what the detection properties mean, so their
                    // bindings are refreshed even though the fields are unchanged.
                    this.RaisePropertyChanged(nameof(this.HasDetectedRedEyes));
                    this.RaisePropertyChanged(nameof(this.DetectedRedEyes));
                    this.RaisePropertyChanged(nameof(this.IsAutoRedEyesDetectionMode));
                }
                if (propertyName == nameof(IRedEyesCorrection.Regions) || (propertyName == nameof(IRedEyesCorrection.Active)))
                {
                    this.IsProcessing = true;
                }
                this.UpdateGlobalAuto();
            }
        }

        private void OnFeedbackValuesChanged(Dictionary<System.Type, List<string>> parameters, UpdateSource source)
        {
            if (source == UpdateSource.Process)
            {
                this.IsProcessing = false;
            }
            // IsProcessing is cleared before this check, so an inactive correction stops showing
            // processing. Its detection count is left stale.
            if (!Controller.GetValueOrDefault<IRedEyesCorrection, bool>(c => c.Active))
            {
                return;
            }

            if (source == UpdateSource.Process)
            {
                this.UpdateRedEyesDetectionTip();
            }
        }

        private void UpdateRedEyesDetectionTip()
        {
            object regionsFromController;
            if (Controller.TryGetFeedbackValue<IRedEyesCorrection>(x => x.RegionsFeedback, out regionsFromController))
            {
                // For example, a feedback list of two regions gives DetectedRedEyes 2 and
                // HasDetectedRedEyes true. With no feedback value, the old count stays while
                // HasDetectedRedEyes becomes false.
                this.DetectedRedEyes = ((List<IRedEyeRegion>)regionsFromController).Count;
                this.HasDetectedRedEyes = this.DetectedRedEyes > 0;
            }
            else
            {
                this.HasDetectedRedEyes = false;
            }
            this.RaisePropertyChanged(nameof(this.IsAutoRedEyesDetectionMode));
        }

        private void UpdateGlobalAuto()
        {
            // For example, an active correction in DetectedEyes mode, not processing, with three
            // detections gives true. The same correction while it is processing after a mode
            // change gives false.
            this.IsGlobalAuto = this.Active && this.IsAutoRedEyesDetectionMode && !this.IsProcessing && this.HasDetectedRedEyes && this.DetectedRedEyes > 0;
        }
    }
}

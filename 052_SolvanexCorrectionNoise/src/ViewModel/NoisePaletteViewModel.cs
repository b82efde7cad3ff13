/*
 * Backs a noise-reduction tool palette that exposes luminance, luminance-contrast, chrominance and
 * dead-pixel settings, each with an auto flag, read and written through the inherited Controller.
 * The mode fixed at construction sets the default values and bounds, decides which auto flags make
 * up IsGlobalAuto, and decides whether a Prime loupe preview is built next to the High one.
 * Processing feedback fills cached per-setting values that the properties return instead of stored
 * ones while their auto flag is on. Loupe property changes drive DisplayedPreview and
 * IsProcessingPreview. ControllerInitialized sets up the event subscriptions and loupes, and
 * Cleanup removes them under the same conditions.
 */
namespace Solvanex.Correction.Noise.ViewModel
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq.Expressions;

    using PelveNex.CorrectionEngine.Settings.Interfaces;

    using PelveNex.DataBinding.Extensions;

    using PelveNex.Helpers;

    using PelveNex.UI;
    using PelveNex.UI.Interfaces;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.CustomizationContext;
    using LandeZa.OpticsPro.Interfaces.Preferences;
    using LandeZa.OpticsPro.Interfaces.Preview;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using Solvanex.Correction.Common.Controls;
    using Solvanex.Correction.Common.Interfaces;
    using Solvanex.Correction.Common.ScaleRestriction;
    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.Noise.Properties;

    using PostSharp.Patterns.Contracts;

    internal class NoisePaletteViewModel : CorrectionToolPaletteViewModelBase<INoiseCorrection>,
        IScaleRestrictionProvider
    {
        /// <summary>
        /// Passed to the thumbnail provider of the High loupe in SetupLoupeViewModels.
        /// </summary>
        private const int HighProcessingPriority = -10;
        /// <summary>
        /// Passed to the thumbnail provider of the Prime (or TNR) loupe, which is built only in Raw
        /// mode.
        /// </summary>
        private const int PrimeProcessingPriority = -30;

        
        /// <summary>
        /// The initializer only applies to the parameterless constructor; the internal constructor
        /// overwrites it. Every mode-dependent branch below reads this field, and it never changes
        /// after construction.
        /// </summary>
        private readonly NoisePaletteViewModelMode mode = NoisePaletteViewModelMode.ManualRGB;
        private readonly ILoupeCenterController loupeCenterController;
        private readonly ILoupeControlViewModelFactory loupeControlViewModelFactory;
        private readonly IPrimeFeature primeFeature;
        private readonly IUISettings uiSettings;
        private readonly ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory;
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        /// <summary>
        /// Last auto outputs reported by processing. While the matching auto flag is on, the value
        /// properties return these instead of the stored setting. When auto is switched off, the
        /// value is written back as the stored setting, so the slider keeps its position.
        /// </summary>
        private float feedbackLuminance;
        private float feedbackLuminanceContrast;
        private float feedbackChrominance;
        private float feedbackDeadPixel;

        /// <summary>
        /// Backing field for IsProcessingPreview; the setter raises a change only when the value
        /// differs.
        /// </summary>
        private bool isProcessingPreview;

        /// <summary>
        /// Backing field for DisplayedPreview, recomputed by UpdateDisplayedPreview.
        /// </summary>
        private DisplayedPreview displayedPreview;
        
        /// <summary>
        /// Passes null to the base and leaves every injected dependency null and the mode at
        /// ManualRGB.
        /// </summary>
        public NoisePaletteViewModel()
            : base(null, null)
        {
        }

        /// <summary>
        /// Only stores dependencies; nothing reads Controller here, because subscriptions, bounds
        /// and loupes are set up later in ControllerInitialized.
        /// </summary>
        internal NoisePaletteViewModel(
            NoisePaletteViewModelMode mode,
            [NotNull] ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory,
            IPreviewTool previewTool,
            ILoupeCenterController loupeCenterController,
            ILoupeControlViewModelFactory loupeControlViewModelFactory,
            IPreviewToolViewModelFactory previewToolViewModelFactory,
            [NotNull] IPrimeFeature primeFeature,
            [NotNull] IUISettings uiSettings,
            [NotNull] IScaleRestrictionNotifier scaleRestrictionNotifier)
            : base(previewToolViewModelFactory, previewTool)
        {
            this.mode = mode;
            this.thumbnailProviderFactory = thumbnailProviderFactory;
            this.loupeCenterController = loupeCenterController;
            this.loupeControlViewModelFactory = loupeControlViewModelFactory;
            this.primeFeature = primeFeature;
            this.uiSettings = uiSettings;
            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the correction is in <A HREF="SDK Information.htm#EnableDisablePriority">Active</A> or <A HREF="SDK Information.htm#EnableDisablePriority">Inactive</A> state for the current SourceItem.
        /// </summary>
        public override bool Active
        {
            // Reads the stored flag and falls back to the type's default when no value is stored.
            get { return Controller.GetValueOrDefault<INoiseCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<INoiseCorrection>(c => c.Active, value); }
        }

        /// <summary>
        /// Gets the minimal value of the luminance noise reduction adjustment.
        /// </summary>
        public float MinLuminance { get; private set; }

        /// <summary>
        /// Gets the maximal value of the luminance noise reduction adjustment.
        /// </summary>
        public float MaxLuminance { get; private set; }

        /// <summary>
        /// Gets the default value of the luminance noise reduction adjustment
        /// </summary>
        public float DefaultLuminance { get; private set; }

        /// <summary>
        /// Gets or Sets the luminance noise reduction adjustment
        /// </summary>
        /// <remarks>
        /// This value is not clamped between MinLuminance and MaxLuminance.
        /// If LuminanceAuto is true, this property returns the feedback value.
        /// Otherwise, it returns the stored value.
        /// </remarks>
        public float Luminance
        {
            // Effective value: the cached feedback while auto is on, otherwise the stored setting
            // or its default.
            get
            {
                return LuminanceAuto ? feedbackLuminance : Controller.GetValueOrDefault<INoiseCorrection, float>(c => c.Luminance);
            }
            set
            {
                // Compares against the effective value, which may be the feedback. With auto on
                // and a feedback of 40, setting 40 writes nothing and auto stays on; setting 41
                // turns auto off and stores 41.
                if (!MathHelper.IsEqualTo(value, this.Luminance))
                {
                    // Opened with using so it is disposed even if a write throws. The auto flag is
                    // cleared before the value is written so that both changes go through the same
                    // transaction.
                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.LuminanceAuto, false);
                        Controller.SetValue<INoiseCorrection>(c => c.Luminance, value);
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating the luminance's auto mode
        /// </summary>
        /// <remarks>
        /// When enabled, the stored Luminance value is removed.
        /// When disabled, the last feedback value becomes the stored Luminance value.
        /// </remarks>
        public bool LuminanceAuto
        {
            // Stored auto flag, or false when nothing is stored.
            get
            {
                return Controller.GetValueOrDefault<INoiseCorrection, bool>(c => c.LuminanceAuto);
            }
            set
            {
                // Skipped when unchanged, so toggling to the current state neither rewrites nor
                // removes the stored value.
                if (value != LuminanceAuto)
                {
                    using(Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.LuminanceAuto, value);
                        if (!value)
                        {
                            // Turning auto off stores the last feedback, so the value shown does
                            // not jump to an old stored number.
                            Controller.SetValue<INoiseCorrection>(c => c.Luminance, feedbackLuminance);
                        }
                        else
                        {
                            // Turning auto on drops the stored value. The getter now returns the
                            // feedback, so a Luminance change is raised explicitly.
                            Controller.RemoveValue<INoiseCorrection>(c => c.Luminance);
                            this.RaisePropertyChanged(() => Luminance);
                        }
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the method used for noise reduction.
        /// </summary>
        /// <remarks>
        /// If value is Prime but CanEnablePrime is false, returns High. (Prime needs a license)
        /// </remarks>
        public NoiseRemovalMethod NoiseMethod
        {
            get
            {
                // A stored Prime reads as High unless CanEnablePrime holds. For example, Prime
                // stored while the palette is in RGB mode reads as High.
                return (Controller.GetValueOrDefault<INoiseCorrection, NoiseRemovalMethod>(c => c.NoiseRemovalMethod) == NoiseRemovalMethod.Prime && CanEnablePrime)
                           ? NoiseRemovalMethod.Prime
                           : NoiseRemovalMethod.High;
            }
            set
            {
                // No equality check, so each set writes, notifies, and recomputes the scale
                // restriction with the notifier's current scale.
                Controller.SetValue<INoiseCorrection>(c => c.NoiseRemovalMethod, value);
                this.RaisePropertyChanged(() => NoiseMethod);
                UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
            }
        }

        /// <summary>
        /// Gets a value indicating if the prime mode can be enabled
        /// </summary>
        /// <remarks>
        /// Prime needs a license and is only available in raw mode.
        /// </remarks>
        public bool CanEnablePrime
        {
            get
            {
                // Both a Raw palette mode and an activated Prime feature are required; any other
                // combination returns false.
                return IsRawMode && primeFeature.IsActivated;
            }
        }

        /// <summary>
        /// Gets the tooltip to display for the checkbox allowing to enable the prime mode.
        /// </summary>
        public string PrimeToolTip
        {
            get
            {
                //if image is RAW but prime is not activated
                if (IsRawMode && !primeFeature.IsActivated)
                {
                    // Raw mode without activation: multi-frame sources get the SuperRAW message,
                    // others the Prime message.
                    return IsSuperRawImage
                        ? Resources.SuperRawNotActivatedToolTip
                        : Resources.PrimeNotActivated;
                }
                
                //if image is in rgb, prime is not available
                if (!IsRawMode)
                {
                    // Any non-Raw mode gets the RGB message, whether or not Prime is activated.
                    return Resources.PrimeRGBToolTip;
                }
                
                //if image is RAW and prime activated, no tooltip to display
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the label of the prime button : the SuperRAW label when the source item is a SuperRAW image.
        /// </summary>
        public string PrimeLabel
        {
            get
            {
                // Same multi-frame flag test as IsSuperRawImage.
                if (Controller.SourceItemState.HasFlag(SourceItemState.IsMultiFrame))
                {
                    return Resources.SuperRAWLabel;
                }
                return Resources.PrimeLabel;
            }
        }

        /// <summary>
        /// Gets the minimal value of the luminance contrast noise reduction adjustment.
        /// </summary>
        public float MinLuminanceContrast { get; private set; }
        
        /// <summary>
        /// Gets the maximal value of the luminance contrast noise reduction adjustment.
        /// </summary>
        public float MaxLuminanceContrast { get; private set; }
        
        /// <summary>
        /// Gets the default value of the luminance contrast noise reduction adjustment.
        /// </summary>
        public float DefaultLuminanceContrast { get; private set; }

        /// <summary>
        /// Gets or Sets the luminance contrast noise reduction adjustment value
        /// </summary>
        /// <remarks>
        /// This value is not clamped between MinLuminanceContrast and MaxLuminanceContrast.
        /// If LuminanceContrastAuto is true, this property returns the feedback value.
        /// Otherwise, it returns the stored value.
        /// </remarks>
        public float LuminanceContrast
        {
            // Same effective-value rule as Luminance: the feedback while auto is on, else the
            // stored setting.
            get { return LuminanceContrastAuto ? feedbackLuminanceContrast : Controller.GetValueOrDefault<INoiseCorrection, float>(c => c.LuminanceContrast); }
            set
            {
                // Compared with the effective value; a different value clears the auto flag and
                // stores the new value in one transaction.
                if (!MathHelper.IsEqualTo(value, this.LuminanceContrast))
                {
                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.LuminanceContrastAuto, false);
                        Controller.SetValue<INoiseCorrection>(c => c.LuminanceContrast, value);
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating the luminance contrast's auto mode
        /// </summary>
        /// <remarks>
        /// When enabled, the stored LuminanceContrast value is removed.
        /// When disabled, the last feedback value becomes the stored LuminanceContrast value.
        /// </remarks>
        public bool LuminanceContrastAuto
        {
            // Stored auto flag, or false when nothing is stored.
            get { return Controller.GetValueOrDefault<INoiseCorrection, bool>(c => c.LuminanceContrastAuto); }
            set
            {
                // Same toggle pattern as LuminanceAuto: no work when unchanged, feedback stored on
                // switch-off, stored value removed on switch-on.
                if (value != LuminanceContrastAuto)
                {
                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.LuminanceContrastAuto, value);
                        if (!value)
                        {
                            // Keeps the value shown stable by persisting the last feedback.
                            Controller.SetValue<INoiseCorrection>(c => c.LuminanceContrast, feedbackLuminanceContrast);
                        }
                        else
                        {
                            // The getter now returns the feedback, so a LuminanceContrast change
                            // is raised here.
                            Controller.RemoveValue<INoiseCorrection>(c => c.LuminanceContrast);
                            this.RaisePropertyChanged(() => LuminanceContrast);
                        }
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the minimal value of the chrominance noise reduction adjustment.
        /// </summary>
        public float MinChrominance { get; private set; }
        
        /// <summary>
        /// Gets the maximal value of the chrominance noise reduction adjustment.
        /// </summary>
        public float MaxChrominance { get; private set; }
        
        /// <summary>
        /// Gets the default value of the chrominance noise reduction adjustment.
        /// </summary>
        public float DefaultChrominance { get; private set; }

        /// <summary>
        /// Gets or Sets the chrominance noise reduction adjustment
        /// </summary>
        /// <remarks>
        /// This value is clamped between MinChrominance and MaxChrominance, obtained with their respectives properties.
        /// If ChrominanceAuto is true, this property returns the feedback value.
        /// Otherwise, it returns the stored value.
        /// </remarks>
        public float Chrominance
        {
            get
            {
                // Picks the feedback or the stored value, then clamps it. In Raw mode the maximum
                // is 100, so a stored 150 reads as 100.
                float value = ChrominanceAuto ? feedbackChrominance : Controller.GetValueOrDefault<INoiseCorrection, float>(c => c.Chrominance);
                // The bounds come from InitMinMaxDefaultChrominance. If they were never set, both
                // stay zero and the result is 0.
                return MathHelper.Clamp(value, this.MinChrominance, this.MaxChrominance);
            }
            set
            {
                // Compared with the clamped value. With a stored 150 and a maximum of 100, setting
                // 100 counts as equal and writes nothing.
                if (!MathHelper.IsEqualTo(value, this.Chrominance))
                {
                    using (Controller.OpenTransaction())
                    {
                        // Auto is cleared first, then the raw value is written unclamped; later
                        // reads clamp it again.
                        Controller.SetValue<INoiseCorrection>(c => c.ChrominanceAuto, false);
                        Controller.SetValue<INoiseCorrection>(c => c.Chrominance, value);
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating the chrominance's auto mode
        /// </summary>
        /// <remarks>
        /// When enabled, the stored Chrominance value is removed.
        /// When disabled, the last feedback value becomes the stored Chrominance value.
        /// </remarks>
        public bool ChrominanceAuto
        {
            // Stored auto flag, or false when nothing is stored.
            get { return Controller.GetValueOrDefault<INoiseCorrection, bool>(c => c.ChrominanceAuto); }
            set
            {
                // Same toggle pattern as the other auto flags, applied to Chrominance.
                if (value != ChrominanceAuto)
                {
                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.ChrominanceAuto, value);
                        if (!value)
                        {
                            // The cached feedback is stored as is, with no clamping here.
                            Controller.SetValue<INoiseCorrection>(c => c.Chrominance, feedbackChrominance);
                        }
                        else
                        {
                            // Removing the stored value makes the getter fall back to the
                            // feedback, hence the explicit notification.
                            Controller.RemoveValue<INoiseCorrection>(c => c.Chrominance);
                            this.RaisePropertyChanged(() => Chrominance);
                        }
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the minimal value of the dead pixel removal intensity adjustment.
        /// </summary>
        public float MinDeadPixelIntensity { get; private set; }

        /// <summary>
        /// Gets the maximal value of the dead pixel removal intensity adjustment.
        /// </summary>
        public float MaxDeadPixelIntensity { get; private set; }

        /// <summary>
        /// Gets the default value of the dead pixel removal intensity adjustment.
        /// </summary>
        public float DefaultDeadPixelIntensity { get; private set; }

        /// <summary>
        /// Gets or Sets the dead pixel removal intensity adjustment
        /// </summary>
        /// <remarks>
        /// This value is not clamped between MinDeadPixelIntensity and MaxDeadPixelIntensity.
        /// If DeadPixelAuto is true, this property returns the feedback value.
        /// </remarks>
        public float DeadPixelIntensity
        {
            // The feedback while DeadPixelAuto is on, otherwise the stored intensity or its
            // default.
            get { return DeadPixelAuto ? feedbackDeadPixel : Controller.GetValueOrDefault<INoiseCorrection, float>(c => c.DeadPixelIntensity); }
            set
            {
                // Compared with the effective value; a different value turns auto off and stores
                // it.
                if (!MathHelper.IsEqualTo(value, this.DeadPixelIntensity))
                {
                    using (Controller.OpenTransaction())
                    {
                        Controller.SetValue<INoiseCorrection>(c => c.DeadPixelAuto, false);
                        Controller.SetValue<INoiseCorrection>(c => c.DeadPixelIntensity, value);
                        UpdateGlobalAuto();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets the dead pixel removal intensity's adjustment auto mode
        /// </summary>
        public bool DeadPixelAuto
        {
            // Stored auto flag, or false when nothing is stored.
            get { return Controller.GetValueOrDefault<INoiseCorrection, bool>(c => c.DeadPixelAuto); }
            set
            {
                // Early return replaces the enclosing if used by the other auto setters; the
                // behaviour matches them.
                if (value == DeadPixelAuto)  return;
                using (Controller.OpenTransaction())
                {
                    Controller.SetValue<INoiseCorrection>(c => c.DeadPixelAuto, value);
                    if (!value)
                    {
                        // Persists the last dead-pixel feedback when auto is switched off.
                        Controller.SetValue<INoiseCorrection>(c => c.DeadPixelIntensity, feedbackDeadPixel);
                    }
                    else
                    {
                        // The getter now returns the feedback, so the intensity change is raised.
                        Controller.RemoveValue<INoiseCorrection>(c => c.DeadPixelIntensity);
                        this.RaisePropertyChanged(() => DeadPixelIntensity);
                    }
                    UpdateGlobalAuto();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the palette works in raw mode.
        /// </summary>
        public bool IsRawMode
        {
            // True only for Raw mode; this gates CanEnablePrime, PrimeToolTip and the Prime loupe.
            get { return mode == NoisePaletteViewModelMode.Raw; }
        }

        /// <summary>
        /// Gets a value indicating whether the palette works in a calibrated mode (raw or calibrated RGB).
        /// </summary>
        public bool IsCalibrated
        {
            // True for Raw and RGB, false only for ManualRGB.
            get { return mode != NoisePaletteViewModelMode.ManualRGB; }
        }

        /// <summary>
        /// Gets a value indicating if the source image is a SuperRAW image.
        /// </summary>
        public bool IsSuperRawImage
        {
            // Tests the multi-frame flag of the current source item state.
            get { return Controller.SourceItemState.HasFlag(SourceItemState.IsMultiFrame); }
        }

        /// <summary>
        /// Gets a value indicating if prime is activated but scale restricted.
        /// </summary>
        /// <remarks>
        /// This value is true if all of these conditions apply :<br/>
        /// - NoiseMethod is Prime<br/>
        /// - mode is Raw<br/>
        /// - SourceItem is a raw image<br/>
        /// - Active is true<br/>
        /// </remarks>
        public bool HasRestriction { get; private set; }

        /// <summary>
        /// Gets a value indicating the hint for the scale restriction, or <c>String.Empty</c> if there is no restriction.
        /// </summary>
        public string ScaleRestrictionHint { get; private set; }

        /// <summary>
        /// Created only in Raw mode when the palette matches the source item; otherwise null, which
        /// every user below checks.
        /// </summary>
        public ILoupeControlViewModel PrimeLoupeViewModel { get; private set; }

        /// <summary>
        /// Created whenever SetupLoupeViewModels runs, that is, when the palette matches the source
        /// item, and null before that.
        /// </summary>
        public ILoupeControlViewModel HighLoupeViewModel { get; private set; }

        /// <summary>
        /// Gets a value indicating which preview is currently displayed.
        /// </summary>
        public DisplayedPreview DisplayedPreview
        {
            // Expression-bodied getter over the backing field.
            get => displayedPreview;
            private set {
                // Raises the change only when the value differs, so repeated recomputation does
                // not cause extra notifications.
                if (displayedPreview != value) {
                    displayedPreview = value;
                    this.RaisePropertyChanged(() => this.DisplayedPreview);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating if noise settings previews are displayed
        /// </summary>
        public bool ShowDenoisePreviews => this.DisplayedPreview != DisplayedPreview.None;

        /// <summary>
        /// True while previews are shown and a loupe is processing or has a request pending, as
        /// computed by LoupeControlProcessingChanged.
        /// </summary>
        public bool IsProcessingPreview
        {
            // Read by bindings; written by LoupeControlProcessingChanged and by
            // ControllerValueChanged on a method change.
            get => isProcessingPreview;
            private set {
                if (isProcessingPreview != value) {
                    isProcessingPreview = value;
                    this.RaisePropertyChanged(() => IsProcessingPreview);
                }
            }
        }

        /// <summary>
        /// Base handling runs before any Controller reads below. InitMinMaxDefaults must run before
        /// InitDefaultFeedbackValues, because the latter copies the Default* values it sets.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);

            var paletteMatchSourceItem = IsPaletteCompatibleWithSelectedItem();
            // Preset editing keeps the palette visible even when the selected item does not match
            // the mode.
            IsVisible = IsPresetEdition || paletteMatchSourceItem;
            InitMinMaxDefaults();
            InitDefaultFeedbackValues();
            UpdateGlobalAuto();
            // ManualRGB never reports global auto, so it takes no feedback subscription; Cleanup
            // removes the handler under the same condition.
            if (mode != NoisePaletteViewModelMode.ManualRGB)
            {
                Controller.FeedbackValuesChanged += FeedbackValuesChanged;
            }
            // UpdateRestriction takes the new scale directly, so it serves as the handler. It is
            // also called once so the state is correct before the first scale change.
            scaleRestrictionNotifier.ScaleChanged += UpdateRestriction;
            UpdateRestriction(scaleRestrictionNotifier.CurrentScale);

            // Loupes and their event handlers exist only for a matching source item.
            // CleanupLoupeViewModels repeats this check to decide whether to unsubscribe.
            if (paletteMatchSourceItem)
            {
                SetupLoupeViewModels();
                UpdateLoupeActivation();
            }

            // Runs after the loupes are built so their validity is taken into account.
            UpdateDisplayedPreview();
        }

        /// <summary>
        /// Removes the handlers added in ControllerInitialized, using the same mode condition, then
        /// releases the loupes.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            if (mode != NoisePaletteViewModelMode.ManualRGB)
            {
                Controller.FeedbackValuesChanged -= FeedbackValuesChanged;
            }
            scaleRestrictionNotifier.ScaleChanged -= UpdateRestriction;
            CleanupLoupeViewModels();
        }

        /// <summary>
        /// Maps a changed setting of the noise correction to the notifications and recomputations
        /// that depend on it; changes to other correction types only reach the base.
        /// </summary>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (typeof(INoiseCorrection) == correctionType)
            {
                // Any noise setting change can flip an auto flag, so the global auto state is
                // recomputed first.
                UpdateGlobalAuto();
                if (propertyName == "Active")
                {
                    // Active is one of the HasRestriction conditions.
                    UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
                }
                else if (propertyName == "NoiseRemovalMethod")
                {    
                    // The Prime loupe is enabled only for the Prime method, so activation is
                    // refreshed first, then the preview choice.
                    UpdateLoupeActivation();
                    this.RaisePropertyChanged(() => NoiseMethod);
                    UpdateDisplayedPreview();
                    // Marks processing as soon as a preview is shown; loupe events recompute it
                    // once the loupes report their own state.
                    IsProcessingPreview = ShowDenoisePreviews;
                    UpdateRestriction(scaleRestrictionNotifier.CurrentScale);
                }
                else if (propertyName == "Chrominance" || propertyName == "ChrominanceAuto")
                {
                    this.RaisePropertyChanged(() => Chrominance);
                }
                else if (propertyName == "Luminance" || propertyName == "LuminanceAuto")
                {
                    this.RaisePropertyChanged(() => Luminance);
                }
                else if (propertyName == "LuminanceContrast" || propertyName == "LuminanceContrastAuto")
                {
                    this.RaisePropertyChanged(() => LuminanceContrast);
                }
                else if (propertyName == "DeadPixelAuto")
                {
                    // Switching dead-pixel auto changes the effective intensity, so both the value
                    // and the flag are raised.
                    this.RaisePropertyChanged(() => DeadPixelIntensity);
                    this.RaisePropertyChanged(() => DeadPixelAuto);
                }
            }
        }

        /// <summary>
        /// Handles feedback only from the Process source and only while the correction is active.
        /// Each auto setting whose output key is present updates its cache and raises its value
        /// property.
        /// </summary>
        private void FeedbackValuesChanged(Dictionary<Type, List<string>> parameters, UpdateSource source)
        {
            if (source != UpdateSource.Process || !Active)
            {
                return;
            }

            if (LuminanceAuto)
            {
                object value;
                // A missing output leaves the previous cache in place, which starts at the default
                // set by InitDefaultFeedbackValues.
                if (Controller.TryGetFeedbackValue<INoiseCorrection>(c => c.LuminanceAutoOutput, out value))
                {
                    // The boxed feedback is unboxed straight to float.
                    feedbackLuminance = (float) value;
                    this.RaisePropertyChanged(() => Luminance);
                }
            }

            // Settings whose auto flag is off keep their old cache; that value is used only when
            // auto is switched off later.
            if (ChrominanceAuto)
            {
                object value;
                if (Controller.TryGetFeedbackValue<INoiseCorrection>(c => c.ChrominanceAutoOutput, out value))
                {
                    feedbackChrominance = (float) value;
                    this.RaisePropertyChanged(() => Chrominance);
                }
            }

            if (LuminanceContrastAuto)
            {
                object value;
                if (Controller.TryGetFeedbackValue<INoiseCorrection>(c => c.LuminanceContrastAutoOutput, out value))
                {
                    feedbackLuminanceContrast = (float) value;
                    this.RaisePropertyChanged(() => LuminanceContrast);
                }
            }

            if (DeadPixelAuto)
            {
                object value;
                if (Controller.TryGetFeedbackValue<INoiseCorrection>(c => c.DeadPixelIntensityOutput, out value))
                {
                    feedbackDeadPixel = (float) value;
                    this.RaisePropertyChanged(() => DeadPixelIntensity);
                }
            }
        }

        /// <summary>
        /// Computes HasRestriction from the effective method, the Raw mode, the raw flag of the
        /// source and Active, then sets the matching hint text. Both properties are raised together
        /// at the end.
        /// </summary>
        internal void UpdateRestriction(uint scale)
        {
            // NoiseMethod already reads as High when Prime is unavailable, so a stored Prime
            // without activation gives no restriction.
            HasRestriction =
                NoiseMethod == NoiseRemovalMethod.Prime &&
                mode == NoisePaletteViewModelMode.Raw &&
                Controller.SourceItemState.HasFlag(SourceItemState.SourceItemRaw) &&
                Active;

            if (HasRestriction)
            {
                if(NoiseMethod == NoiseRemovalMethod.Prime)
                {
                    // Under HasRestriction the method is Prime, so the hint depends on the
                    // multi-frame flag. For example, a multi-frame raw source gets the SuperRAW
                    // text.
                    ScaleRestrictionHint = Controller.SourceItemState.HasFlag(SourceItemState.IsMultiFrame)
                        ? Resources.ScaleRestrictionToolTipSuperRaw
                        : Resources.ScaleRestrictionToolTipPrime;
                }
                else
                {
                    ScaleRestrictionHint = Solvanex.Correction.Common.Properties.Resources.ScaleRestrictionToolTip;
                }
            }
            else
            {
                // No restriction means an empty hint, as documented on ScaleRestrictionHint.
                ScaleRestrictionHint = string.Empty;
            }

            RaisePropertiesChanged(() => HasRestriction, () => ScaleRestrictionHint);
        }

        /// <summary>
        /// Raw needs all four auto flags. RGB needs only chrominance and luminance, so an RGB
        /// palette with LuminanceContrastAuto off can still be global auto. ManualRGB is never
        /// global auto.
        /// </summary>
        private void UpdateGlobalAuto()
        {
            switch (mode)
            {
                case (NoisePaletteViewModelMode.Raw):
                    IsGlobalAuto = ChrominanceAuto && LuminanceAuto && LuminanceContrastAuto && DeadPixelAuto;
                    break;
                case (NoisePaletteViewModelMode.RGB):
                    IsGlobalAuto = ChrominanceAuto && LuminanceAuto;
                    break;
                case (NoisePaletteViewModelMode.ManualRGB):
                    IsGlobalAuto = false;
                    break;
                default:
                    // Any mode value outside the three handled ones throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Luminance contrast and dead pixel take their bounds and defaults from the shared helper;
        /// luminance and chrominance have mode-specific defaults.
        /// </summary>
        private void InitMinMaxDefaults()
        {
            this.InitMinMaxDefaultValue<float>(c => c.LuminanceContrast, () => MinLuminanceContrast, () => MaxLuminanceContrast, () => DefaultLuminanceContrast);
            this.InitMinMaxDefaultValue<float>(c => c.DeadPixelIntensity, () => MinDeadPixelIntensity, () => MaxDeadPixelIntensity, () => DefaultDeadPixelIntensity);
            this.InitMinMaxDefaultLuminance();
            this.InitMinMaxDefaultChrominance();
        }

        /// <summary>
        /// Raw defaults luminance to 40 and every other mode to 0. The bounds still come from the
        /// helper for all modes.
        /// </summary>
        private void InitMinMaxDefaultLuminance()
        {
            switch (mode)
            {
                case (NoisePaletteViewModelMode.Raw):
                    DefaultLuminance = 40.0f;
                    break;
                default:
                    DefaultLuminance = 0.0f;
                    break;
            }

            // Raised by hand because the setter is a plain auto-property.
            RaisePropertyChanged(() => DefaultLuminance);

            this.InitMinMaxValues<float>(c => c.Luminance, () => MinLuminance, () => MaxLuminance);
        }

        /// <summary>
        /// Sets the chrominance default by mode (100 for Raw and RGB, 0 for ManualRGB), then takes
        /// the bounds from the setting's range validator.
        /// </summary>
        private void InitMinMaxDefaultChrominance()
        {
            switch (mode)
            {
                case (NoisePaletteViewModelMode.Raw):
                    DefaultChrominance = 100.0f;
                    break;
                case (NoisePaletteViewModelMode.RGB):
                    DefaultChrominance = 100.0f;
                    break;
                case (NoisePaletteViewModelMode.ManualRGB):
                    DefaultChrominance = 0.0f;
                    break;
            }

            RaisePropertyChanged(() => DefaultChrominance);

            var valueValidator = Controller.GetValueValidator<INoiseCorrection>(k => k.Chrominance) as IAppKitValueRangeValidator;
            // If the validator is not a range validator, the bounds keep their previous values and
            // no change is raised.
            if (null != valueValidator)
            {
                MinChrominance = (float)valueValidator.MinValue;
                switch (mode)
                {
                    case (NoisePaletteViewModelMode.Raw):
                        // Raw caps the maximum at 100 instead of the validator maximum; the other
                        // modes use the validator's full range.
                        MaxChrominance = 100.0f;
                        break;
                    default:
                        MaxChrominance = (float) valueValidator.MaxValue;
                        break;
                }
                RaisePropertyChanged(() => MinChrominance);
                RaisePropertyChanged(() => MaxChrominance);
            }
        }

        /// <summary>
        /// Starts every cache at its default, so auto values read sensibly before the first
        /// processing feedback. For example, Raw luminance reads 40.
        /// </summary>
        private void InitDefaultFeedbackValues()
        {
            feedbackLuminance = DefaultLuminance;
            feedbackLuminanceContrast = DefaultLuminanceContrast;
            feedbackChrominance = DefaultChrominance;
            feedbackDeadPixel = DefaultDeadPixelIntensity;
        }

        private uint ComputeThumbnailScale(Size size)
        {
            return 0;
        }

        private Rectangle ComputeThumbnailRegion(Size size, ImageRotation rotation, uint scale)
        {
            // Gets a rectangle with coordinates relative to the image size around the loupe
            // center, with the rotation given in degrees.
            var normalizedRect = loupeCenterController.GetValidRelativeRectangle(loupeCenterController.Center, new System.Windows.Size(size.Width, size.Height), RotationHelper.Instance.ConvertRotationToDegrees(rotation));
            // Scales the relative rectangle to pixels and rounds. For a 1000 by 800 image and a
            // relative rectangle of 0.25, 0.5, 0.1, 0.125, the result is (250, 400, 100, 100).
            return new Rectangle(
                (int)Math.Round(normalizedRect.Left * size.Width),
                (int)Math.Round(normalizedRect.Top * size.Height),
                (int)Math.Round(normalizedRect.Width * size.Width),
                (int)Math.Round(normalizedRect.Height * size.Height)
            );
        }

        /// <summary>
        /// Builds the High loupe for every mode. Only Raw adds a second loupe, using the TNR filter
        /// for multi-frame sources and the Prime filter otherwise. Both loupes share the same loupe
        /// center controller, so they show the same region.
        /// </summary>
        private void SetupLoupeViewModels()
        {
            var highNoiseProvider = thumbnailProviderFactory.CreateThumbnailProvider(
                HighCorrectionFilter,
                ComputeThumbnailScale,
                ComputeThumbnailRegion,
                HighProcessingPriority,
                QualityMode.Default
            );
            HighLoupeViewModel = loupeControlViewModelFactory.Create(highNoiseProvider, loupeCenterController);
            if (mode == NoisePaletteViewModelMode.Raw)
            {
                bool isSuperRaw = Controller.SourceItemState.HasFlag(SourceItemState.IsMultiFrame);
                var primeNoiseProvider = thumbnailProviderFactory.CreateThumbnailProvider(
                    isSuperRaw ? TNRCorrectionFilter : PrimeCorrectionFilter, 
                    ComputeThumbnailScale,
                    ComputeThumbnailRegion,
                    PrimeProcessingPriority,
                    QualityMode.Default
                );
                PrimeLoupeViewModel = loupeControlViewModelFactory.Create(primeNoiseProvider, loupeCenterController);
            }

            // Handlers are attached only after both loupe properties are assigned, so the handlers
            // can rely on HighLoupeViewModel being set.
            RegisterLoupeViewModelsEvents();
        }

        /// <summary>
        /// Both loupes report the same two properties to the same handlers, so either loupe can
        /// trigger a preview recompute.
        /// </summary>
        private void RegisterLoupeViewModelsEvents()
        {
            if (HighLoupeViewModel != null)
            {
                HighLoupeViewModel.Subscribe(LoupeControlProcessingChanged, p => p.IsProcessingPreview);
                HighLoupeViewModel.Subscribe(IsLoupeControlPreviewValidChanged, p => p.IsPreviewValid);
            }

            if (PrimeLoupeViewModel != null)
            {
                PrimeLoupeViewModel.Subscribe(LoupeControlProcessingChanged, p => p.IsProcessingPreview);
                PrimeLoupeViewModel.Subscribe(IsLoupeControlPreviewValidChanged, p => p.IsPreviewValid);
            }
        }

        /// <summary>
        /// Mirrors RegisterLoupeViewModelsEvents with the same handler and property pairs.
        /// </summary>
        private void UnregisterLoupeViewModelsEvents()
        {
            if (HighLoupeViewModel != null)
            {
                HighLoupeViewModel.Unsubscribe(LoupeControlProcessingChanged, p => p.IsProcessingPreview);
                HighLoupeViewModel.Unsubscribe(IsLoupeControlPreviewValidChanged, p => p.IsPreviewValid);
            }

            if (PrimeLoupeViewModel != null)
            {
                PrimeLoupeViewModel.Unsubscribe(LoupeControlProcessingChanged, p => p.IsProcessingPreview);
                PrimeLoupeViewModel.Unsubscribe(IsLoupeControlPreviewValidChanged, p => p.IsPreviewValid);
            }
        }

        /// <summary>
        /// Recomputes the displayed preview first, because ShowDenoisePreviews depends on it.
        /// HighLoupeViewModel is read without a null check, since this handler is attached only
        /// after that loupe has been created.
        /// </summary>
        private void LoupeControlProcessingChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateDisplayedPreview();
            // True when previews are shown and either loupe is processing or has a processing
            // request. The Prime loupe counts only if it exists.
            IsProcessingPreview =
                ShowDenoisePreviews &&
                (HighLoupeViewModel.IsProcessingPreview ||
                 HighLoupeViewModel.IsProcessingRequested ||
                 PrimeLoupeViewModel != null && (PrimeLoupeViewModel.IsProcessingPreview || PrimeLoupeViewModel.IsProcessingRequested)
                );
        }

        /// <summary>
        /// A validity change can switch the preview between High and Prime.
        /// </summary>
        private void IsLoupeControlPreviewValidChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDisplayedPreview();
        }

        /// <summary>
        /// Unsubscribes only when the palette matches the source item, the same condition under
        /// which ControllerInitialized built the loupes, and then cleans up whichever loupes exist.
        /// </summary>
        private void CleanupLoupeViewModels()
        {
            if (IsPaletteCompatibleWithSelectedItem())
            {
                UnregisterLoupeViewModelsEvents();
            }
            PrimeLoupeViewModel?.Cleanup();
            HighLoupeViewModel?.Cleanup();
        }

        /// <summary>
        /// The High loupe follows the supported-source flag alone; the Prime loupe also needs the
        /// effective method to be Prime.
        /// </summary>
        private void UpdateLoupeActivation()
        {
            var shouldBeEnabled = Controller.SourceItemState.HasFlag(SourceItemState.IsSupportedSourceItem);

            if (HighLoupeViewModel != null)
            {
                HighLoupeViewModel.IsEnabled = shouldBeEnabled;
            }

            if (PrimeLoupeViewModel != null)
            {
                PrimeLoupeViewModel.IsEnabled = shouldBeEnabled && NoiseMethod == NoiseRemovalMethod.Prime;
            }
        }

        /// <summary>
        /// Assigns through the DisplayedPreview setter, which raises a change only on a different
        /// value.
        /// </summary>
        private void UpdateDisplayedPreview()
        {
            DisplayedPreview = ComputeDisplayedPreview();
        }

        /// <summary>
        /// Chooses which loupe preview to show. There is none without a source item, nor in preset
        /// editing when the source does not match the mode. The High method always shows High. The
        /// Prime method prefers a valid Prime preview with no pending request and otherwise falls
        /// back to High.
        /// </summary>
        private DisplayedPreview ComputeDisplayedPreview()
        {
            var parentState = Controller.SourceItemState;
            if (!parentState.HasFlag(SourceItemState.HasSourceItem))
            {
                return DisplayedPreview.None;
            }
            if (IsPresetEdition)
            {
                // Each test checks whether one SourceItemState flag is set in the current state.
                bool showRaw = ((int)Controller.SourceItemState & (int)SourceItemState.SourceItemRaw) == (int)SourceItemState.SourceItemRaw;
                bool isAirotage = ((int)Controller.SourceItemState & (int)SourceItemState.SourceItemRgb) == (int)SourceItemState.SourceItemRgb;
                bool isCalibrated = ((int)Controller.SourceItemState & (int)SourceItemState.IsCalibrated) == (int)SourceItemState.IsCalibrated;
                bool isBW = ((int) Controller.SourceItemState & (int)SourceItemState.BlackAndWhiteImage) == (int)SourceItemState.BlackAndWhiteImage;
                // Each mode is rejected when the source does not match it. For example, a
                // ManualRGB palette with a calibrated RGB source that is not black and white shows
                // no preview.
                if ((mode == NoisePaletteViewModelMode.Raw && showRaw == false) ||
                    (mode == NoisePaletteViewModelMode.RGB && (!isAirotage || !isCalibrated || isBW)) ||
                    (mode == NoisePaletteViewModelMode.ManualRGB && (!isAirotage || isCalibrated) && !isBW))
                {
                    return DisplayedPreview.None;
                }
            }

            // Prime with an invalid Prime preview but a valid High preview shows High while the
            // Prime result is pending.
            if (NoiseMethod == NoiseRemovalMethod.High ||
                (NoiseMethod == NoiseRemovalMethod.Prime && PrimeLoupeViewModel != null && !PrimeLoupeViewModel.IsPreviewValid && HighLoupeViewModel.IsPreviewValid))
            {
                return DisplayedPreview.High;
            }

            if (NoiseMethod == NoiseRemovalMethod.Prime)
            {
                // A valid Prime preview is shown only when no new request is pending for it.
                if (PrimeLoupeViewModel != null && PrimeLoupeViewModel.IsPreviewValid && !PrimeLoupeViewModel.IsProcessingRequested)
                {
                    return DisplayedPreview.Prime;
                }

                if (HighLoupeViewModel != null && HighLoupeViewModel.IsPreviewValid)
                {
                    return DisplayedPreview.High;
                }

                // High has a request pending and no valid preview, while the Prime loupe is idle,
                // so the Prime preview is shown instead.
                if (HighLoupeViewModel != null && HighLoupeViewModel.IsProcessingRequested && !HighLoupeViewModel.IsPreviewValid && PrimeLoupeViewModel != null && !PrimeLoupeViewModel.IsProcessingPreview)
                {
                    return DisplayedPreview.Prime;
                }

                return DisplayedPreview.High;
            }

            return DisplayedPreview.None;
        }

        /// <summary>
        /// One preview filter for each loupe variant: Prime without TNR, Prime with TNR for
        /// multi-frame sources, and High with neither.
        /// </summary>
        internal static readonly ICorrectionFilter PrimeCorrectionFilter = new DenoisePreviewCorrectionFilter(enablePrime: true, enableTNR: false);
        
        internal static readonly ICorrectionFilter TNRCorrectionFilter = new DenoisePreviewCorrectionFilter(enablePrime: true, enableTNR: true);

        internal static readonly ICorrectionFilter HighCorrectionFilter = new DenoisePreviewCorrectionFilter(enablePrime: false, enableTNR: false);

        /// <summary>
        /// Unsupported sources never match. Otherwise RGB mode needs a calibrated RGB source that
        /// is not black and white, ManualRGB takes an uncalibrated RGB source or any black and
        /// white source, and Raw takes any source without the RGB flag. For example, a black and
        /// white calibrated RGB source matches ManualRGB but not RGB.
        /// </summary>
        private bool IsPaletteCompatibleWithSelectedItem()
        {
            if (Controller.SourceItemState.HasFlag(SourceItemState.IsSupportedSourceItem))
            {
                bool isAirotage = ((int)Controller.SourceItemState & (int)SourceItemState.SourceItemRgb) == (int)SourceItemState.SourceItemRgb;
                bool isCalibrated = ((int)Controller.SourceItemState & (int)SourceItemState.IsCalibrated) == (int)SourceItemState.IsCalibrated;
                bool isBW = ((int)Controller.SourceItemState & (int)SourceItemState.BlackAndWhiteImage) == (int)SourceItemState.BlackAndWhiteImage;

                switch (mode)
                {
                    case NoisePaletteViewModelMode.RGB:
                        return isCalibrated && isAirotage && !isBW;
                    case NoisePaletteViewModelMode.ManualRGB:
                        return (!isCalibrated && isAirotage) || isBW;
                    case NoisePaletteViewModelMode.Raw:
                        return !isAirotage;
                }
            }
            return false;
        }
    }
}

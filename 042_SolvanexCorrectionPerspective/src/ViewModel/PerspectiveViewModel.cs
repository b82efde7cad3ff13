using System;
using System.ComponentModel;
using PelveNex.UI.Interfaces;
using PelveNex.UI.Mvvm;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Perspective.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using mps = PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Interfaces;

namespace Solvanex.Correction.Perspective.ViewModel
{
    /// <summary>
    /// The view model associated to <see cref="PerspectivePalette"/>.
    /// </summary>
    internal class PerspectiveViewModel : 
        CorrectionPaletteRestrictedViewModelBase<IPerspectiveCorrection>
    {
        #region Constants
        /// <summary>
        /// Defines the value stored for the Full intensity.
        /// </summary>
        public const int FullIntensity = 100;

        /// <summary>
        /// Defines the value stored for the Natural intensity.
        /// </summary>
        public const int NaturalIntensity = 75;
        #endregion

        #region private fields declaration
        /// <summary>
        /// The perspective feature.
        /// </summary>
        private readonly IPerspectiveFeature perspectiveFeature;

        /// <summary>
        /// The OctaPoint perspective feature.
        /// </summary>
        private readonly IOctaPointsFeature octaPointsFeature;

        /// <summary>
        /// Stores the min up down value.
        /// </summary>
        private int minUpDown;

        /// <summary>
        /// Stores the max up down value.
        /// </summary>
        private int maxUpDown;

        /// <summary>
        /// Stores the min left right value.
        /// </summary>
        private int minLeftRight;

        /// <summary>
        /// Stores the max left right value.
        /// </summary>
        private int maxLeftRight;

        /// <summary>
        /// Stores the max aspect ratio value.
        /// </summary>
        private int maxHVRatio;

        /// <summary>
        /// Stores the min aspect ratio value.
        /// </summary>
        private int minHVRatio;

        /// <summary>
        /// Stores the default up down value.
        /// </summary>
        private int defaultUpDown;

        /// <summary>
        /// Stores the default left right value.
        /// </summary>
        private int defaultLeftRight;

        /// <summary>
        /// Stores the default aspect ratio value.
        /// </summary>
        private int defaultHVRatio;

        /// <summary>
        /// Gets or sets the minimum intensity.
        /// </summary>
        private int minIntensity;

        /// <summary>
        /// Gets or sets the maximum intensity.
        /// </summary>
        private int maxIntensity;

        /// <summary>
        /// Gets or sets the default intensity.
        /// </summary>
        private int defaultIntensity;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PerspectiveViewModel"/> class.
        /// </summary>
        public PerspectiveViewModel(
            IPreviewToolViewModelFactory previewToolViewModelFactory, 
            IPreviewTool parallelPreviewTool, 
            IPreviewTool rectanglePreviewTool,
            IPreviewTool octaPointsPreviewTool, 
            IPerspectiveFeature perspectiveFeature, 
            IOctaPointsFeature octaPointsFeature, 
            IActivationService activationService, 
            IDispatcherHelper dispatcherHelper)
            : base(activationService, dispatcherHelper)
    {
            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (parallelPreviewTool == null)
            {
                throw new ArgumentNullException("parallelPreviewTool");
            }

            if (rectanglePreviewTool == null)
            {
                throw new ArgumentNullException("rectanglePreviewTool");
            }

            if (octaPointsPreviewTool == null)
            {
                throw new ArgumentNullException("octaPointsPreviewTool");
            }

            if (perspectiveFeature == null)
            {
                throw new ArgumentNullException("perspectiveFeature");
            }

            if (octaPointsFeature == null)
            {
                throw new ArgumentNullException("octaPointsFeature");
            }
            
            // The three preview tool view models are created once here and released together in
            // Cleanup.
            this.OctaPointsPreviewToolViewModel = 
                previewToolViewModelFactory.Create(octaPointsPreviewTool);
            this.ParallelPreviewToolViewModel = 
                previewToolViewModelFactory.Create(parallelPreviewTool);
            this.RectanglePreviewToolViewModel = 
                previewToolViewModelFactory.Create(rectanglePreviewTool);
            this.perspectiveFeature = perspectiveFeature;
            this.octaPointsFeature = octaPointsFeature;
        }
        #endregion




        #region Public properties

         /// <summary>
        /// Gets or sets a value indicating whether this correction is 
        /// activated or not.
        /// </summary>
        public override bool Active
        {
            get
            {
                // Returns the default when no value is stored, so the palette can read it before
                // the user edits anything.
                return this.Controller.GetValueOrDefault<IPerspectiveCorrection, bool>(c => c.Active);
            }

            set
            {
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.Active, value);
            }
        }

        /// <summary>
        /// Gets the view model associated with the OctaPoints preview tool.
        /// </summary>
        public PreviewToolViewModel OctaPointsPreviewToolViewModel { get; private set; }
        /// <summary>
        /// Gets the view model associated with the Parallel preview tool.
        /// </summary>
        public PreviewToolViewModel ParallelPreviewToolViewModel { get; private set; }

        /// <summary>
        /// Gets the view model associated with the Rectangle preview tool.
        /// </summary>
        public PreviewToolViewModel RectanglePreviewToolViewModel { get; private set; }
        
        /// <summary>
        /// Gets or sets a value indicating whether the intensity
        /// is at maximum intensity.
        /// </summary>
        public bool IsFullIntensity
        {
            get
            {
                // Only an exact match counts; any value other than 100 reads as not full.
                return this.Intensity == FullIntensity;
            }

            set
            {
                // Setting false leaves the intensity as is; only true applies the preset.
                if (value)
                {
                    this.Intensity = FullIntensity;
                }

                // Raised even when the value is false, so a toggle the user cleared snaps back to
                // the real state.
                this.RaisePropertyChanged(() => this.IsFullIntensity);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the intensity
        /// is at default.
        /// </summary>
        public bool IsNaturalIntensity
        {
            get
            {
                return this.Intensity == NaturalIntensity;
            }

            set
            {
                if (value)
                {
                    this.Intensity = NaturalIntensity;
                }

                this.RaisePropertyChanged(() => this.IsNaturalIntensity);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the OctaPoints perspective tool is visible.
        /// </summary>
        public bool IsOctaPointsToolVisible
        {
            get { return this.octaPointsFeature.IsActivated; }
        }

        /// <summary>
        /// Gets or sets the intensity.
        /// </summary>
        public int Intensity
        {
            get
            {
                return this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.Intensity);
            }

            set
            {
                // The change notifications for the presets are raised only when the stored value
                // really changes.
                var hasChanged = Intensity != value;

                if (hasChanged)
                {
                    this.Controller.SetValue<IPerspectiveCorrection>(c => c.Intensity, value);
                    this.RaisePropertyChanged(() => this.IsFullIntensity);
                    this.RaisePropertyChanged(() => this.IsNaturalIntensity);
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum intensity.
        /// </summary>
        public int MinIntensity
        {
            get
            {
                return this.minIntensity;
            }

            private set
            {
                this.minIntensity = value;
                this.RaisePropertyChanged(() => this.MinIntensity);
            }
        }

        /// <summary>
        /// Gets or sets the maximum intensity.
        /// </summary>
        public int MaxIntensity
        {
            get
            {
                return this.maxIntensity;
            }

            private set
            {
                this.maxIntensity = value;
                this.RaisePropertyChanged(() => this.MaxIntensity);
            }
        }

        /// <summary>
        /// Gets or sets the default intensity.
        /// </summary>
        public int DefaultIntensity
        {
            get
            {
                return this.defaultIntensity;
            }

            private set
            {
                this.defaultIntensity = value;
                this.RaisePropertyChanged(() => this.DefaultIntensity);
            }
        }

        /// <summary>
        /// Gets or sets the value of the perspective on 
        /// Up/Down axis.
        /// </summary>
        public int UpDown
        {
            get
            {
                var storedUpDown = this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.UpDown);
                var storedLeftRight = this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.LeftRight);
                // Stored values are in the unrotated image frame; the slider shows them in the
                // rotated frame.
                return this.ConvertUpDownLeftRightToRotated(storedUpDown, storedLeftRight).Item1;
            }

            set
            {
                var rotateValue = value;
                // Both axes are needed, because a 90 or 270 degree rotation swaps them, so one
                // slider edit writes both stored values.
                var rotateLeftRight = this.LeftRight;
                // For example, at Vertical90 with UpDown 10 and LeftRight 3, the stored values
                // become UpDown -3 and LeftRight 10.
                var nonRotatedValue = this.ConvertRotatedToUpDownLeftRight(rotateValue, rotateLeftRight);
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.UpDown, nonRotatedValue.Item1);
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.LeftRight, nonRotatedValue.Item2);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value authorized
        /// for the <see cref="UpDown"/> property.
        /// </summary>
        public int MinUpDown
        {
            get
            {
                return this.minUpDown;
            }

            private set
            {
                this.minUpDown = value;
                this.RaisePropertyChanged(() => this.MinUpDown);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value authorized
        /// for the <see cref="UpDown"/> property.
        /// </summary>
        public int MaxUpDown
        {
            get
            {
                return this.maxUpDown;
            }

            private set
            {
                this.maxUpDown = value;
                this.RaisePropertyChanged(() => this.MaxUpDown);
            }
        }

        /// <summary>
        /// Gets the default value for the <see cref="UpDown"/> 
        /// correction.
        /// </summary>
        public int DefaultUpDown
        {
            get 
            {
                return this.defaultUpDown;
            }

            private set
            {
                this.defaultUpDown = value;
                this.RaisePropertyChanged(() => this.DefaultUpDown);
            }
        }

        /// <summary>
        /// Gets or sets the value of the perspective on 
        /// Left/Right axis.
        /// </summary>
        public int LeftRight
        {
            get
            {
                var storedUpDown = this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.UpDown);
                var storedLeftRight = this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.LeftRight);
                return this.ConvertUpDownLeftRightToRotated(storedUpDown, storedLeftRight).Item2;
            }

            set
            {
                // Uses the current rotated UpDown so that changing LeftRight keeps the other
                // slider where it is.
                var rotateValue = this.UpDown;
                var rotateLeftRight = value;
                var nonRotatedValue = this.ConvertRotatedToUpDownLeftRight(rotateValue, rotateLeftRight);
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.UpDown, nonRotatedValue.Item1);
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.LeftRight, nonRotatedValue.Item2);
            }
        }

        /// <summary>
        /// Gets the default value for the <see cref="LeftRight"/> 
        /// correction.
        /// </summary>
        public int DefaultLeftRight
        {
            get
            {
                return this.defaultLeftRight;
            }

            private set
            {
                this.defaultLeftRight = value;
                this.RaisePropertyChanged(() => this.DefaultLeftRight);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value authorized
        /// for the <see cref="LeftRight"/> property.
        /// </summary>
        public int MinLeftRight
        {
            get
            {
                return this.minLeftRight;
            }

            private set
            {
                this.minLeftRight = value;
                this.RaisePropertyChanged(() => this.MinLeftRight);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value authorized
        /// for the <see cref="LeftRight"/> property.
        /// </summary>
        public int MaxLeftRight
        {
            get
            {
                return this.maxLeftRight;
            }

            private set
            {
                this.maxLeftRight = value;
                this.RaisePropertyChanged(() => this.MaxLeftRight);
            }
        }

        /// <summary>
        /// Gets or sets the value of the perspective aspect ratio.
        /// </summary>
        public int HVRatio
        {
            get
            {
                var storedHVRatio = this.Controller.GetValueOrDefault<IPerspectiveCorrection, int>(c => c.HVRatio);
                // The aspect ratio changes sign at 90 and 270 degrees because width and height
                // trade places.
                return this.ConvertHvRatioToRotated(storedHVRatio);
            }

            set
            {
                this.Controller.SetValue<IPerspectiveCorrection>(c => c.HVRatio, this.ConvertRotatedToHvRatio(value));
            }
        }
        
        /// <summary>
        /// Gets the default value for the <see cref="HVRatio"/> 
        /// correction.
        /// </summary>
        public int DefaultHVRatio
        {
            get
            {
                return this.defaultHVRatio;
            }

            private set
            {
                this.defaultHVRatio = value;
                this.RaisePropertyChanged(() => this.DefaultHVRatio);
            }
        }

        /// <summary>
        /// Gets or sets the minimum value authorized
        /// for the <see cref="HVRatio"/> property.
        /// </summary>
        public int MinHVRatio
        {
            get
            {
                return this.minHVRatio;
            }

            private set
            {
                this.minHVRatio = value;
                this.RaisePropertyChanged(() => this.MinHVRatio);
            }
        }

        /// <summary>
        /// Gets or sets the maximum value authorized
        /// for the <see cref="HVRatio"/> property.
        /// </summary>
        public int MaxHVRatio
        {
            get
            {
                return this.maxHVRatio;
            }

            private set
            {
                this.maxHVRatio = value;
                this.RaisePropertyChanged(() => this.MaxHVRatio);
            }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Called when the controller is initialized or updated.
        /// </summary>
        /// <param name="controller">
        /// The controller.
        /// </param>
        public override void ControllerInitialized(ICorrectionSettingsController controller)
        {
            base.ControllerInitialized(controller);
           
            // Subscribes to the image item so that a rotation change refreshes the rotated slider
            // values.
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                this.Controller.Source.AssociatedItem.PropertyChanged += OnItemPropertyChanged;
            }

            // Ranges and defaults are read after the base sets the Controller, since they depend
            // on it.
            this.InitMinMaxDefault();
        }

        /// <summary>
        /// Called by the controller when a value has changed.
        /// </summary>
        /// <param name="correctionType">
        /// The correction type.
        /// </param>
        /// <param name="propertyName">
        /// The property name..
        /// </param>
        protected override void ControllerValueChanged (
            Type correctionType, 
            string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            if (correctionType == typeof(IPerspectiveCorrection))
            {
                // A stored change to either axis can alter both rotated sliders, so both are
                // refreshed.
                if (propertyName == "UpDown" || propertyName == "LeftRight")
                {
                    this.RaisePropertyChanged(() => this.UpDown);
                    this.RaisePropertyChanged(() => this.LeftRight);
                }
                else if (propertyName == "HVRatio")
                {
                    this.RaisePropertyChanged(() => this.HVRatio);
                }
                else if (propertyName == "Intensity")
                {
                    this.RaisePropertiesChanged(() => this.Intensity);
                    this.RaisePropertyChanged(() => this.IsFullIntensity);
                    this.RaisePropertyChanged(() => this.IsNaturalIntensity);
                }
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();

            this.OctaPointsPreviewToolViewModel.Cleanup();
            this.ParallelPreviewToolViewModel.Cleanup();
            this.RectanglePreviewToolViewModel.Cleanup();


            // Unsubscribes from the same item that was subscribed, so the palette is not kept
            // alive by the event.
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                this.Controller.Source.AssociatedItem.PropertyChanged -= OnItemPropertyChanged;
            }
        }

        /// <summary>
        /// Updates the visibility and editability of this correction.
        /// </summary>
        protected override void UpdateRestriction()
        {
            this.IsVisible = this.perspectiveFeature.IsActivated;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Called when a property value has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a rotation change matters, because it changes how stored values map to the
            // sliders.
            if (e.PropertyName == "StoreRotation")
            {
                this.RaisePropertyChanged(() => this.UpDown);
                this.RaisePropertyChanged(() => this.LeftRight);
                this.RaisePropertyChanged(() => this.HVRatio);
            }
        }

        /// <summary>
        /// Initializes min max and default properties.
        /// </summary>
        private void InitMinMaxDefault()
        {
            // Intensity is the one setting that must have a default; without one the palette
            // throws.
            if (this.Controller.HasDefaultValue<IPerspectiveCorrection>(k => k.Intensity))
            {
                this.DefaultIntensity = (int)this.Controller.GetDefaultValue<IPerspectiveCorrection>(k => k.Intensity);
            }
            else
            {
                throw new ArgumentException("Perspective Intensity must have a default value.");
            }
            
            var valueValidator = this.Controller.GetValueValidator<IPerspectiveCorrection>(k => k.Intensity)
                as IAppKitValueRangeValidator;
            // If there is no range validator, the earlier bounds stay as they were, which is zero
            // on first use.
            if (valueValidator != null)
            {
                this.MinIntensity = (int)valueValidator.MinValue;
                this.MaxIntensity = (int)valueValidator.MaxValue;
            }

            if (this.Controller.HasDefaultValue<IPerspectiveCorrection>(k => k.UpDown))
            {
                this.DefaultUpDown = (int)this.Controller.GetDefaultValue<IPerspectiveCorrection>(k => k.UpDown);
            }
            else
            {
                this.DefaultUpDown = 0;
            }
            
            valueValidator = this.Controller.GetValueValidator<IPerspectiveCorrection>(k => k.UpDown)
                as IAppKitValueRangeValidator;
            if (valueValidator != null)
            {
                this.MinUpDown = (int)valueValidator.MinValue;
                this.MaxUpDown = (int)valueValidator.MaxValue;
            }

            if (this.Controller.HasDefaultValue<IPerspectiveCorrection>(k => k.LeftRight))
            {
                this.DefaultLeftRight = (int)this.Controller.GetDefaultValue<IPerspectiveCorrection>(k => k.LeftRight);
            }
            else
            {
                this.DefaultLeftRight = 0;
            }

            valueValidator = this.Controller.GetValueValidator<IPerspectiveCorrection>(k => k.LeftRight)
                as IAppKitValueRangeValidator;
            if (valueValidator != null)
            {
                this.MinLeftRight = (int)valueValidator.MinValue;
                this.MaxLeftRight = (int)valueValidator.MaxValue;
            }

            valueValidator = this.Controller.GetValueValidator<IPerspectiveCorrection>(k => k.HVRatio)
                as IAppKitValueRangeValidator;
            // The aspect ratio bounds are set only when both a validator and a default exist.
            if (valueValidator != null && this.Controller.HasDefaultValue<IPerspectiveCorrection>(k => k.HVRatio))
            {
                this.MinHVRatio = (int)valueValidator.MinValue;
                this.MaxHVRatio = (int)valueValidator.MaxValue;
                this.DefaultHVRatio = (int)this.Controller.GetDefaultValue<IPerspectiveCorrection>(k => k.HVRatio);
            }
            else
            {
                this.DefaultHVRatio = 0;
            }
        }
        #endregion
        /// <summary>
        /// Maps slider values in the rotated frame back to the stored frame; it is the inverse of
        /// ConvertUpDownLeftRightToRotated.
        /// </summary>
        private Tuple<int, int> ConvertRotatedToUpDownLeftRight(int rUd, int rLr)
        {
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                // Adding 4 before the modulo folds a value of -1 to 3; values outside -4..3 are
                // not covered.
                switch ((ImageRotation)(((int)this.Controller.Source.AssociatedItem.Rotation + 4) % 4))
                {
                    case ImageRotation.Clockwise90:
                        return new Tuple<int, int>(rLr, -rUd);

                    case ImageRotation.Clockwise180:
                        return new Tuple<int, int>(-rUd, -rLr);

                    case ImageRotation.Clockwise270:
                        return new Tuple<int, int>(-rLr, rUd);
                }
            }

            // With no item, or with no rotation, values pass through unchanged.
            return new Tuple<int, int>(rUd, rLr);
        }

        /// <summary>
        /// For example, at Vertical270 with stored UpDown 5 and LeftRight 2, the sliders show
        /// UpDown -2 and LeftRight 5.
        /// </summary>
        private Tuple<int, int> ConvertUpDownLeftRightToRotated(int ud, int lr)
        {
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                switch ((ImageRotation)(((int)this.Controller.Source.AssociatedItem.Rotation + 4) % 4))
                {
                    case ImageRotation.Clockwise90:
                        return new Tuple<int, int>(-lr, ud);

                    case ImageRotation.Clockwise180:
                        return new Tuple<int, int>(-ud, -lr);

                    case ImageRotation.Clockwise270:
                        return new Tuple<int, int>(lr, -ud);
                }
            }

            return new Tuple<int, int>(ud, lr);
        }

        /// <summary>
        /// Negation is its own inverse, so this and ConvertHvRatioToRotated match.
        /// </summary>
        private int ConvertRotatedToHvRatio(int ratio)
        {
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                var imageRotation = (ImageRotation)(((int)this.Controller.Source.AssociatedItem.Rotation + 4) % 4);
                if (imageRotation == ImageRotation.Clockwise90 || imageRotation == ImageRotation.Clockwise270)
                {
                    return ratio * -1;
                }
            }

            return ratio;
        }

        private int ConvertHvRatioToRotated(int ratio)
        {
            if (this.Controller.Source != null && this.Controller.Source.AssociatedItem != null)
            {
                var imageRotation = (ImageRotation)(((int)this.Controller.Source.AssociatedItem.Rotation + 4) % 4);
                if (imageRotation == ImageRotation.Clockwise90 || imageRotation == ImageRotation.Clockwise270)
                {
                    return ratio * -1;
                }
            }

            return ratio;
        }
    }
}

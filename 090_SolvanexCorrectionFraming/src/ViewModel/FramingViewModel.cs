namespace Solvanex.Correction.Framing.ViewModel
{
    using System;
    using System.Windows.Input;
    using GalaSoft.MvvmLight;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.DataBinding.Extensions;
    using PelveNex.Interfaces;
    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.Framing.Feature;
    using Solvanex.Mvvm.Commands;

    /// <summary>
    /// Encadrement view model.
    /// </summary>
    internal class FramingViewModel : CorrectionPaletteRestrictedViewModelBase<IFramingCorrection>
    {
        #region Constants

        /// <summary>
        /// Size factor.
        /// </summary>
        private const float SizeFactor = 100f;

        /// <summary>
        /// All existing seeds.
        /// </summary>
        private static readonly int[] SeedValues = new[] { 0, 4, 3, 1 };

        #endregion

        #region Fields

        /// <summary>
        /// Framing feature.
        /// </summary>
        private readonly IFramingFeature feature;

        /// <summary>
        /// Available frames.
        /// </summary>
        private readonly IFrameCollectionViewModel frameCollection;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FramingViewModel"/> class.
        /// </summary>
        /// <param name="activationService">The activation service.</param>
        /// <param name="dispatcherHelper">The dispatcher helper.</param>
        /// <param name="feature">Le feature d'encadrement.</param>
        /// <param name="frameCollection">La liste des encadrements disponibles.</param>
        public FramingViewModel(
            IActivationService activationService, 
            IDispatcherHelper dispatcherHelper, 
            IFramingFeature feature, 
            IFrameCollectionViewModel frameCollection)
            : base(activationService, dispatcherHelper)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (frameCollection == null)
            {
                throw new ArgumentNullException("frameCollection");
            }

            this.feature = feature;
            this.frameCollection = frameCollection;

            // Each execution moves Seed to the next value in SeedValues.
            this.RotateCommand = new RelayCommand(data => this.Rotate());
        }

        #endregion

        #region Properties / ViewModelBase Membres

        /// <summary>
        /// Gets or sets a value indicating whether is active.
        /// </summary>
        public override bool Active
        {
            get { return this.Controller.GetValueOrDefault<IFramingCorrection, bool>(c => c.Active); }
            set { this.Controller.SetValue<IFramingCorrection>(c => c.Active, value); }
        }
        #endregion

        #region Propriétés pulbiques

        /// <summary>
        /// Gets or sets the frame.
        /// </summary>
        public FrameViewModel Frame
        {
            get
            {
                var frameType = this.Controller.GetValueOrDefault<IFramingCorrection, FrameType>(c => c.FrameType);

                // Returns null when the stored type is not in the loaded frame pack.
                return this.frameCollection.IsValidType(frameType)
                           ? this.frameCollection.GetFrameByType(frameType)
                           : null;
            }

            set
            {
                // Types missing from the loaded frame pack are ignored and leave the current frame
                // unchanged.
                if (!this.frameCollection.IsValidType(value.FrameType))
                {
                    return;
                }

                // One transaction covers the frame type change and any forced reset of
                // FramingOutside, so both are applied together.
                this.Controller.BeginTransaction();
                try
                {
                    this.Controller.SetValue<IFramingCorrection>(c => c.FrameType, value.FrameType);
                    this.RaisePropertyChanged(() => this.Frame);

                    // A frame that cannot sit outside the image must not keep an outside
                    // placement, so it is switched back to inside.
                    if (this.FramingOutside && !value.CanBeOutside)
                    {
                        this.FramingOutside = false;
                    }
                }
                finally
                {
                    this.Controller.EndTransaction();
                }
            }
        }

        /// <summary>
        /// Gets the frames collection.
        /// </summary>
        public System.Collections.Generic.IEnumerable<FrameViewModel> Frames
        {
            get { return this.frameCollection; }
        }

        /// <summary>
        /// Gets or sets frame scale factor.
        /// </summary>
        public double FrameScaleFactor
        {
            // The controller stores the scale as a fraction while the palette shows it times 100,
            // for example 0.25 stored shows as 25.
            get { return FramingViewModel.SizeFactor * this.Controller.GetValueOrDefault<IFramingCorrection, float>(c => c.FrameScaleFactor); }
            // Inverse of the getter: 25 entered in the palette is stored as 0.25.
            set { this.Controller.SetValue<IFramingCorrection>(c => c.FrameScaleFactor, (float)value / FramingViewModel.SizeFactor); }
        }

        /// <summary>
        /// Gets default scale factor.
        /// </summary>
        public double DefaultFrameScaleFactor { get; private set; }

        /// <summary>
        /// Gets minimum scale factor.
        /// </summary>
        public double MinFrameScaleFactor { get; private set; }

        /// <summary>
        /// Gets maximum scale factor.
        /// </summary>
        public double MaxFrameScaleFactor { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether frame is outside.
        /// </summary>
        public bool FramingOutside
        {
            get { return this.Controller.GetValueOrDefault<IFramingCorrection, bool>(c => c.FramingOutside); }
            set
            {
                // Only switching to outside is checked against the current frame; switching back
                // to inside is always accepted.
                if (value && !this.Frame.CanBeOutside)
                {
                    return;
                }

                this.Controller.SetValue<IFramingCorrection>(c => c.FramingOutside, value);
            }
        }

        /// <summary>
        /// Gets or sets seed.
        /// </summary>
        public int Seed
        {
            get { return this.Controller.GetValueOrDefault<IFramingCorrection, int>(c => c.Seed); }
            set { this.Controller.SetValue<IFramingCorrection>(c => c.Seed, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether toning must be applied on frame or not.
        /// </summary>
        public bool ApplyToning
        {
            get { return this.Controller.GetValueOrDefault<IFramingCorrection, bool>(c => c.ApplyToning); }
            set { this.Controller.SetValue<IFramingCorrection>(c => c.ApplyToning, value); }
        }

        /// <summary>
        /// Gets the rotate command.
        /// </summary>
        public ICommand RotateCommand { get; private set; }
        #endregion

        #region Méthodes / ViewModelBase Membres

        /// <summary>
        /// Effectue les traitements nécessaires lorsqu'un nouveau controller est fourni.
        /// </summary>
        /// <param name="newController">Le controller fourni.</param>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            // The base call runs first so that Controller refers to the new controller before
            // defaults and limits are read from it.
            base.ControllerInitialized(newController);
            this.InitMinMaxDefault();
        }
        #endregion

        #region Méthodes / ActivableVM Membres

        /// <summary>
        /// Called when a controller value has changed.
        /// </summary>
        /// <param name="correctionType">Correction type.</param>
        /// <param name="propertyName">The property name.</param>
        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // The frame type can change without going through the Frame setter, for example from a
            // preset or undo, so the Frame binding is refreshed here.
            if (PropertyChangedExtension.GetPropertyNameFromExpression<IFramingCorrection>(c => c.FrameType) == propertyName)
            {
                this.RaisePropertyChanged(() => this.Frame);
            }
        }

        #endregion

        #region Méthodes / CorrectionPaletteRestrictedViewModelBase membres

        /// <summary>This method is called when the UpdateAvailability is called.</summary>
        protected override void UpdateRestriction()
        {
            // The palette is shown only while the framing feature is activated.
            this.IsVisible = this.feature.IsActivated;
        }
        #endregion

        /// <summary>
        /// Rotate.
        /// </summary>
        private void Rotate()
        {
            // IndexOf returns -1 for a seed not in the list, so an unknown seed moves to index 0.
            // The cycle is 0, 4, 3, 1, then back to 0.
            var seed = Array.IndexOf(SeedValues, this.Seed);
            seed = (seed + 1) % SeedValues.Length;
            this.Seed = SeedValues[seed];
        }

        /// <summary>
        /// Inits the min max and default values.
        /// </summary>
        private void InitMinMaxDefault()
        {
            this.DefaultFrameScaleFactor = FramingViewModel.SizeFactor * (float)this.Controller.GetDefaultValue<IFramingCorrection>(c => c.FrameScaleFactor);

            // Limits are only updated when the validator is a range validator; otherwise they keep
            // their previous values.
            var validator = this.Controller.GetValueValidator<IFramingCorrection>(c => c.FrameScaleFactor) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                this.MinFrameScaleFactor = FramingViewModel.SizeFactor * (double)validator.MinValue;
                this.MaxFrameScaleFactor = FramingViewModel.SizeFactor * (double)validator.MaxValue;
            }

            // These properties have private setters without change notification, so bindings are
            // refreshed here explicitly.
            this.RaisePropertyChanged(() => this.DefaultFrameScaleFactor);
            this.RaisePropertyChanged(() => this.MinFrameScaleFactor);
            this.RaisePropertyChanged(() => this.MaxFrameScaleFactor);
        }
    }
}

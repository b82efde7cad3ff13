/*
 * Backs the texture palette UI. Each bindable property reads and writes the corresponding
 * `ITextureCorrection` setting through the base class's `Controller`, with change notification.
 * Opacity is exposed as an integer percentage over the stored 0–1 fraction. The selected texture
 * is resolved through the shared texture collection. Min, max and default opacity can only be
 * computed once a controller exists, so they are filled in `ControllerInitialized`. Visibility
 * follows the texture feature's activation state through `UpdateRestriction`.
 */
using System;

using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Texture.Feature;
using PelveNex.DataBinding.Extensions;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Interfaces;
using System.Windows.Input;
using Solvanex.Mvvm.Commands;
using System.Collections.Generic;

namespace Solvanex.Correction.Texture.ViewModel
{
    internal class TexturePaletteViewModel : CorrectionPaletteRestrictedViewModelBase<ITextureCorrection>
    {
        /// <summary>
        /// Scales the stored 0–1 opacity to the 0–100 integer the UI works with.
        /// </summary>
        private const float OpacityEnlargementFactor = 100;

        private readonly ITextureFeature feature;
        private readonly ITextureCollectionViewModel textureCollection;
        /// <summary>
        /// Each instance is seeded from a fresh `Guid`'s hash code, giving it its own pseudo-random
        /// sequence for seed generation.
        /// </summary>
        private readonly Random random = new Random(Guid.NewGuid().GetHashCode());

        #region Constructor
        public TexturePaletteViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, ITextureFeature feature, ITextureCollectionViewModel textureCollection)
            : base(activationService, dispatcherHelper)
        {
            if (feature == null)
                throw new ArgumentNullException(nameof(feature));
            if (textureCollection == null)
                throw new ArgumentNullException(nameof(textureCollection));

            this.feature = feature;
            this.textureCollection = textureCollection;
            this.GenerateSeedCommand = new RelayCommand(_ => GenerateSeed());
        }

        #endregion

        #region Properties
        #region CorrectionPaletteRestrictedViewModelBase overriding

        public override bool Active
        {
            get { return Controller.GetValueOrDefault<ITextureCorrection, bool>(c => c.Active); }
            set { Controller.SetValue<ITextureCorrection>(c => c.Active, value, notify: true); }
        }
 
        #endregion CorrectionPaletteRestrictedViewModelBase overriding

        public int Opacity
        {
            // Rounds rather than truncates, so a stored value such as 0.37f (about 36.99 after
            // scaling) reads back as 37.
            get { return (int)Math.Round(Controller.GetValueOrDefault<ITextureCorrection, float>(c => c.Opacity) * OpacityEnlargementFactor); }
            // Float division turns the percentage back into a fraction; for example, 37 is stored
            // as 0.37f.
            set { Controller.SetValue<ITextureCorrection>(c => c.Opacity, value / OpacityEnlargementFactor, notify: true); }
        }

        public int Seed
        {
            get { return Controller.GetValueOrDefault<ITextureCorrection, int>(c => c.Seed); }
            set { Controller.SetValue<ITextureCorrection>(c => c.Seed, value, notify: true); }
        }

        public bool ApplyToning
        {
            get { return Controller.GetValueOrDefault<ITextureCorrection, bool>(c => c.ApplyToning); }
            set { Controller.SetValue<ITextureCorrection>(c => c.ApplyToning, value, notify: true); }
        }

        public TextureViewModel Texture
        {
            get
            {
                // A stored type with no matching texture in the pack yields null, which leaves the
                // selection empty.
                var texture = Controller.GetValueOrDefault<ITextureCorrection, TextureType>(c => c.TextureType);
                if (this.textureCollection.IsValidType(texture))
                    return this.textureCollection.GetTextureByType(texture);
                return null;
            }
            set
            {
                // Null or unknown textures are ignored, so the stored type always names a texture
                // in the collection when set from here.
                if (value != null && this.textureCollection.IsValidType(value.TextureType))
                    Controller.SetValue<ITextureCorrection>(c => c.TextureType, value.TextureType, notify: true);
            }
        }

        public IEnumerable<TextureViewModel> Textures
        {
            get { return this.textureCollection; }
        }

        public int MinOpacity { get; private set; }

        public int MaxOpacity { get; private set; }

        public int DefaultOpacity { get; private set; }

        /// <summary>
        /// Exposes the full unsigned range as seed bounds. `GenerateSeed` itself only produces
        /// values from 0 to `int.MaxValue` - 1.
        /// </summary>
        public uint MinSeed
        {
            get { return uint.MinValue; }
        }

        public uint MaxSeed
        {
            get { return uint.MaxValue; }
        }

        public ICommand GenerateSeedCommand { get; private set; }

        #endregion Properties

        #region Methods
        #region Overrides
        /// <summary>
        /// The base call must run first, because `InitMinMaxDefaultValues` reads the new
        /// `Controller`.
        /// </summary>
        public override void ControllerInitialized(ICorrectionSettingsController newController)
        {
            base.ControllerInitialized(newController);
            InitMinMaxDefaultValues();
        }

        protected override void ControllerValueChanged(Type correctionType, string propertyName)
        {
            base.ControllerValueChanged(correctionType, propertyName);

            // `Texture` is derived from `TextureType`, so its change is raised here. Without this,
            // a change in the stored type would not refresh the selected item.
            if (PropertyChangedExtension.GetPropertyNameFromExpression<ITextureCorrection>(c => c.TextureType) == propertyName)
            {
                RaisePropertyChanged(() => Texture);
            }
        }

        protected override void UpdateRestriction()
        {
            IsVisible = this.feature.IsActivated;
        }
        #endregion Overrides

        private void InitMinMaxDefaultValues()
        {
            InitMinMaxDefaultOpacity();
        }

        private void InitMinMaxDefaultOpacity()
        {
            // Each bound is updated only when the controller supplies it; otherwise the property
            // keeps its previous value, which is 0 before the first initialization. With the
            // declared 0–1 range and 0.5 default, the result is Min 0, Max 100, Default 50.
            if (Controller.HasDefaultValue<ITextureCorrection>(c => c.Opacity))
                DefaultOpacity = (int)Math.Round((float)Controller.GetDefaultValue<ITextureCorrection>(c => c.Opacity) * OpacityEnlargementFactor);

            var validator = Controller.GetValueValidator<ITextureCorrection>(c => c.Opacity) as IAppKitValueRangeValidator;
            if (validator != null)
            {
                MinOpacity = (int)Math.Round((float)validator.MinValue * OpacityEnlargementFactor);
                MaxOpacity = (int)Math.Round((float)validator.MaxValue * OpacityEnlargementFactor);
            }

            // All three notifications are raised even when nothing changed, so bindings re-read
            // the values after each controller switch.
            RaisePropertyChanged(() => DefaultOpacity);
            RaisePropertyChanged(() => MinOpacity);
            RaisePropertyChanged(() => MaxOpacity);
        }

        private void GenerateSeed()
        {
            // Goes through the `Seed` setter, so the new value reaches the controller with
            // notification just as a user edit would.
            this.Seed = this.random.Next();
        }

        #endregion Methods
    }
}

/*
 * A composition-exported correction plugin that supplies the manual RGB noise palette. Because it
 * is shared, the container builds it once and fills its constructor with services, one of which is
 * the preview tool imported by the contract name "NoisePreviewTool". The plugin stores these
 * services and forwards them unchanged when the base class asks for the palette view model. It
 * also reports a fixed identifier, a display name, the Detail correction type, and a help view
 * model with the manual RGB help text.
 */
using System;
using System.ComponentModel.Composition;

using Solvanex.Correction.Common;
using Solvanex.Correction.Common.Controls;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Noise.Properties;
using Solvanex.Correction.Noise.ViewModel;
using Solvanex.Correction.Noise.View;

using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using LandeZa.OpticsPro.Interfaces.Preferences;

using PelveNex.UI.Interfaces;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Noise.Plugin
{
    /// <summary>
    /// With the Shared policy, every importer in the container receives this single instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ManuaRGBNoiseCorrectionPlugin : CorrectionPluginBase<NoisePalette, NoisePaletteViewModel>
    {
        #region Constructors

        /// <summary>
        /// The container calls this constructor and resolves each parameter by type, except
        /// previewTool, which is resolved by the contract name given in its Import. The NotNull
        /// contracts reject null arguments.
        /// </summary>
        [ImportingConstructor]
        public ManuaRGBNoiseCorrectionPlugin(
            [NotNull] ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory,
            [NotNull, Import("NoisePreviewTool", typeof(IPreviewTool))] IPreviewTool previewTool,
            [NotNull] ILoupeCenterController loupeCenterController,
            [NotNull] ILoupeControlViewModelFactory loupeControlViewModelFactory,
            [NotNull] IPreviewToolViewModelFactory previewToolViewModelFactory,
            [NotNull] IPrimeFeature primeFeature,
            [NotNull] IUISettings uiSettings,
            [NotNull] IScaleRestrictionNotifier scaleRestrictionNotifier)
        {
            this.thumbnailProviderFactory = thumbnailProviderFactory;
            this.previewTool = previewTool;
            this.loupeCenterController = loupeCenterController;
            this.loupeControlViewModelFactory = loupeControlViewModelFactory;
            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.primeFeature = primeFeature;
            this.uiSettings = uiSettings;
            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The value comes from a Guid literal, so it is the same for every instance and every run.
        /// </summary>
        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.ManualRGBNoiseDescription;
            }
        }

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Detail;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Each call builds a new view model in ManualRGB mode and passes the eight stored services
        /// in the order the view model's constructor takes them.
        /// </summary>
        protected override NoisePaletteViewModel GenerateViewModel()
        {
            return new NoisePaletteViewModel(NoisePaletteViewModelMode.ManualRGB,
                thumbnailProviderFactory,
                previewTool,
                loupeCenterController,
                loupeControlViewModelFactory,
                previewToolViewModelFactory,
                primeFeature,
                uiSettings,
                scaleRestrictionNotifier);
        }

        /// <summary>
        /// Only the help text resource differs between help view models built this way.
        /// </summary>
        protected override Common.ViewModel.HelpViewModel GenerateHelpViewModel()
        {
            return new Common.ViewModel.HelpViewModel(Resources.NoiseHelpManualRGB);
        }
        #endregion

        #region Fields
        /// <summary>
        /// The literal is parsed once per instance and is what UIIdentifier exposes.
        /// </summary>
        private readonly Guid identifier = new Guid("{F3011843-F878-4462-BB4B-187D68B4DA62}");

        private readonly ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory;
        private readonly IPreviewTool previewTool;
        private readonly ILoupeCenterController loupeCenterController;
        private readonly ILoupeControlViewModelFactory loupeControlViewModelFactory;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPrimeFeature primeFeature;
        private readonly IUISettings uiSettings;
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        #endregion
    }
}

/*
 * Registers the noise correction palette for RGB images as a shared plugin. The composition
 * container supplies its services, which are stored as given. Whenever the base class asks for a
 * view model, they are passed to a new NoisePaletteViewModel in RGB mode. Its identity, name and
 * help text come from a fixed GUID and resource strings.
 */
using Solvanex.Correction.Common.Controls;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Noise.Properties;
using Solvanex.Correction.Noise.View;
using Solvanex.Correction.Noise.ViewModel;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.CustomizationContext;
using LandeZa.OpticsPro.Interfaces.Preferences;
using PelveNex.UI.Interfaces;
using PostSharp.Patterns.Contracts;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Noise.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class RGBNoiseCorrectionPlugin : CorrectionPluginBase<NoisePalette, NoisePaletteViewModel>
    {
        /// <summary>
        /// Fixed GUID returned as UIIdentifier. It differs from the RAW plugin's GUID, which lets
        /// the two noise palettes be told apart.
        /// </summary>
        private readonly Guid identifier = new Guid("{AAB2A6AF-6088-46B7-B591-B7BD9C9910C6}");
        private readonly ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory;
        private readonly IPreviewTool previewTool;
        private readonly ILoupeCenterController loupeCenterController;
        private readonly ILoupeControlViewModelFactory loupeControlViewModelFactory;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPrimeFeature primeFeature;
        private readonly IUISettings uiSettings;
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        /// <summary>
        /// previewTool is the export registered under the contract name "NoisePreviewTool", not
        /// just any IPreviewTool. The NotNull contracts reject null arguments, so the body only
        /// stores them.
        /// </summary>
        [ImportingConstructor]
        public RGBNoiseCorrectionPlugin([NotNull] ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory, [NotNull, Import("NoisePreviewTool", typeof(IPreviewTool))] IPreviewTool previewTool, [NotNull] ILoupeCenterController loupeCenterController, [NotNull] ILoupeControlViewModelFactory loupeControlViewModelFactory, [NotNull] IPreviewToolViewModelFactory previewToolViewModelFactory, [NotNull] IPrimeFeature primeFeature, [NotNull] IUISettings uiSettings, [NotNull] IScaleRestrictionNotifier scaleRestrictionNotifier)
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

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get
            {
                // Uses the RGB-specific resource entry; the RAW plugin reads a different one.
                return Resources.RGBNoiseDescription;
            }
        }        

        public override CorrectionType CorrectionType
        {
            // The same Detail category that the RAW noise plugin reports.
            get { return CorrectionType.Detail; }
        }

        protected override NoisePaletteViewModel GenerateViewModel()
        {
            // Only the mode argument differs from the RAW plugin's construction. All other
            // services reach the view model exactly as they were imported, and a new view model is
            // built on each call.
            return new NoisePaletteViewModel(NoisePaletteViewModelMode.RGB, thumbnailProviderFactory, previewTool, loupeCenterController, loupeControlViewModelFactory, previewToolViewModelFactory, primeFeature, uiSettings, scaleRestrictionNotifier);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            // The help is a plain resource string here, whereas the RAW plugin builds its own help
            // view model.
            return new HelpViewModel(Resources.NoiseHelpRGB);
        }
    }
}

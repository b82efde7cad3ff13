/*
 * Registers the noise correction palette for RAW images as a shared plugin. Imported services are
 * stored unchanged and, together with Raw mode, handed to a new NoisePaletteViewModel whenever the
 * base class requests one. Apart from that mode, its GUID, its description resource and its
 * dedicated help view model, it is built the same way as the RGB noise plugin, so changes to the
 * shared constructor parameters must be made in both.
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
    class RawNoiseCorrectionPlugin : CorrectionPluginBase<NoisePalette, NoisePaletteViewModel>
    {
        /// <summary>
        /// Fixed GUID exposed as UIIdentifier. It differs from the RGB plugin's GUID, so each
        /// palette keeps its own identity.
        /// </summary>
        private readonly Guid identifier = new Guid("{2660DFE7-550E-4C81-B8CE-3125B935D6B8}");
        private readonly ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory;
        private readonly IPreviewTool previewTool;
        private readonly ILoupeCenterController loupeCenterController;
        private readonly ILoupeControlViewModelFactory loupeControlViewModelFactory;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPrimeFeature primeFeature;
        private readonly IUISettings uiSettings;
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        /// <summary>
        /// The preview tool is resolved by the contract name "NoisePreviewTool", so both noise
        /// plugins import the same named export. NotNull contracts reject null for every parameter,
        /// so no checks are done in the body.
        /// </summary>
        [ImportingConstructor]
        public RawNoiseCorrectionPlugin([NotNull] ICustomizeContextThumbnailProviderFactory thumbnailProviderFactory, [NotNull, Import("NoisePreviewTool", typeof(IPreviewTool))] IPreviewTool previewTool, [NotNull] ILoupeCenterController loupeCenterController, [NotNull] ILoupeControlViewModelFactory loupeControlViewModelFactory, [NotNull] IPreviewToolViewModelFactory previewToolViewModelFactory, [NotNull] IPrimeFeature primeFeature, [NotNull] IUISettings uiSettings, [NotNull] IScaleRestrictionNotifier scaleRestrictionNotifier)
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
                // Reads the RAW-specific description entry from the resources.
                return Resources.RawNoiseDescription;
            }
        }        

        /// <summary>
        /// Returns Detail, the palette category of every noise plugin; code that keys on
        /// CorrectionType sees the RAW and RGB plugins in the same category.
        /// </summary>
        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Detail; }
        }

        protected override NoisePaletteViewModel GenerateViewModel()
        {
            // Raw is the only argument that differs from the RGB plugin. The same prime feature,
            // UI settings and scale restriction notifier are passed through, and each call builds
            // a fresh view model.
            return new NoisePaletteViewModel(NoisePaletteViewModelMode.Raw, thumbnailProviderFactory, previewTool, loupeCenterController, loupeControlViewModelFactory, previewToolViewModelFactory, primeFeature, uiSettings, scaleRestrictionNotifier);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            // Returns a dedicated RawNoiseHelpViewModel instead of a HelpViewModel made from a
            // resource string. It is handed back through the HelpViewModel return type, so callers
            // treat both plugins' help the same way.
            return new RawNoiseHelpViewModel();
        }
    }
}

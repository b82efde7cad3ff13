/*
 * Registers the creative blur correction as a shared MEF plugin. It supplies the correction type,
 * name, palette order and help text to CorrectionPluginBase, and it builds the palette view model
 * from dependencies gathered in the constructor. The preview tool is imported by the contract name
 * that CreativeBlurPreviewTool exports, so that one shared tool instance reaches each view model
 * this plugin creates. Every dependency is checked for null before any field is set, so the
 * factory methods can use the fields without checks.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.CreativeBlur.Feature;
using Solvanex.Correction.CreativeBlur.Properties;
using Solvanex.Correction.CreativeBlur.View;
using Solvanex.Correction.CreativeBlur.ViewModel;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;

namespace Solvanex.Correction.CreativeBlur.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CreativeBlurCorrectionPlugin : CorrectionPluginBase<CreativeBlurPalette, CreativeBlurPaletteViewModel>
    {
        #region Constructor and fields

        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly ICreativeBlurFeature creativeBlurFeature;
        private readonly ISoftFocusFeature softFocusFeature;
        private readonly IPreviewTool previewTool;
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

        /// <summary>
        /// This fixed identifier is returned unchanged by UIIdentifier.
        /// </summary>
        private readonly Guid identifier = new Guid("{45E67814-F7CF-455A-A434-5A36994D8A35}");

        /// <summary>
        /// The Import contract name "CreativeBlurPreviewTool" must match the ExportModuleType on
        /// the preview tool class, or composition cannot supply this parameter.
        /// </summary>
        [ImportingConstructor]
        public CreativeBlurCorrectionPlugin(IActivationService activationService, ICreativeBlurFeature creativeBlurFeature,
            ISoftFocusFeature softFocusFeature,
            [Import("CreativeBlurPreviewTool", typeof(IPreviewTool))] IPreviewTool previewTool,
            IPreviewToolViewModelFactory previewToolViewModelFactory)
        {
            if (activationService == null)
                throw new ArgumentNullException(nameof(activationService));

            if (creativeBlurFeature == null)
                throw new ArgumentNullException(nameof(creativeBlurFeature));
            
            if (softFocusFeature == null)
                throw new ArgumentNullException(nameof(softFocusFeature));

            if (previewTool == null)
                throw new ArgumentNullException(nameof(previewTool));

            if (previewToolViewModelFactory == null)
                throw new ArgumentNullException(nameof(previewToolViewModelFactory));

            this.activationService = activationService;
            // The dispatcher helper is not injected. It comes from the shared
            // DispatcherHelper.Instance.
            this.dispatcherHelper = DispatcherHelper.Instance;
            this.creativeBlurFeature = creativeBlurFeature;
            this.softFocusFeature = softFocusFeature;
            this.previewTool = previewTool;
            this.previewToolViewModelFactory = previewToolViewModelFactory;
        }

        #endregion

        #region Overrides of CorrectionPluginBase<CreativeBlurPalette,CreativeBlurPaletteViewModel>

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.FilmPack; }
        }

        public override string DisplayName
        {
            get { return Resources.CreativeBlurDescription; }
        }

        public override Guid UIIdentifier
        {
            get { return this.identifier; }
        }

        /// <summary>
        /// The base class receives 10 as the default position of this palette.
        /// </summary>
        public override int DefaultPaletteOrder
        {
            get { return 10; }
        }

        /// <summary>
        /// Passes all six dependencies to the view model, including the shared preview tool and its
        /// view-model factory.
        /// </summary>
        protected override CreativeBlurPaletteViewModel GenerateViewModel()
        {
            return new CreativeBlurPaletteViewModel(this.activationService, this.dispatcherHelper, this.creativeBlurFeature,
                this.softFocusFeature, this.previewToolViewModelFactory, this.previewTool);
        }

        /// <summary>
        /// The help view model is built from the CreativeBlurHelp resource text.
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.CreativeBlurHelp);
        }

        #endregion
    }
}

/*
 * Registers the lighting correction as a shared plugin. It gives the base plugin a fixed
 * identifier, a display name and the Light correction type. When the base class asks, it builds
 * the palette view model and the help view model. Every palette view model it builds receives the
 * preview tool imported under the name "LightingPreviewTool".
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Interfaces;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Lighting.Properties;
using Solvanex.Correction.Lighting.View;
using Solvanex.Correction.Lighting.ViewModel;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Lighting.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LightingCorrectionPlugin : CorrectionPluginBase<LightingPalette, LightingPaletteViewModel>
    {
        /// <summary>
        /// The value is fixed, so every instance reports the same UIIdentifier.
        /// </summary>
        private readonly Guid identifier = new Guid("{563E7D39-BB52-4AC4-9810-BFD283ACE547}");
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPreviewTool lightingPreviewTool;

        #region Constructors

        [ImportingConstructor]
        internal LightingCorrectionPlugin(
            IPreviewToolViewModelFactory previewToolViewModelFactory,
            [Import("LightingPreviewTool", typeof(IPreviewTool))] IPreviewTool lightingPreviewTool)
        {
            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.lightingPreviewTool = lightingPreviewTool; // Force the loading of preview
        }

        #endregion

        #region Overrides

        public override Guid UIIdentifier => identifier;

        public override string DisplayName => Resources.ModuleDescription;
        
        public override CorrectionType CorrectionType => CorrectionType.Light;

        protected override LightingPaletteViewModel GenerateViewModel()
        {
            // Both constructor imports are passed on, so each view model works with the same
            // preview tool instance.
            return new LightingPaletteViewModel(previewToolViewModelFactory, lightingPreviewTool);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            // The help text comes from the LightingHelp resource.
            return new HelpViewModel(Resources.LightingHelp);
        }

        #endregion
    }
}

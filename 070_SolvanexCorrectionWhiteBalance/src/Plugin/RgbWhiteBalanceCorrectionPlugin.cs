namespace Solvanex.Correction.WhiteBalance.Plugin
{
    using System;

    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.UI.Interfaces;
    
    using ComponentModel = System.ComponentModel.Composition;

    using Solvanex.Correction.Common.Interfaces;
    using Solvanex.Correction.Common.Plugin;
    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.WhiteBalance.View;
    using Solvanex.Correction.WhiteBalance.ViewModel;

    using Properties = Solvanex.Correction.WhiteBalance.Properties;

    /// <summary>
    /// The correction plugin class for a white balance correction on RGB image
    /// </summary>
    [ComponentModel.PartCreationPolicy(ComponentModel.CreationPolicy.Shared)]
    internal class RgbWhiteBalanceCorrectionPlugin : CorrectionPluginBase<WhiteBalancePaletteRgb, WhiteBalanceViewModelRgb>
    {
        /// <summary>
        /// Both dependencies are passed unchanged to each generated view model.
        /// </summary>
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        /// <summary>
        /// The pick tool instance is shared with the raw plugin through the named MEF export.
        /// </summary>
        private readonly IPreviewTool wbPreviewTool;

        /// <summary>
        /// The unique plugin identifier {A1F00230-7103-4FEE-B865-BBB321FAB2E9}
        /// </summary>
        private readonly Guid identifier = new Guid("{A1F00230-7103-4FEE-B865-BBB321FAB2E9}");

        /// <summary>
        /// Initializes a new instance of the <see cref="RgbWhiteBalanceCorrectionPlugin"/> class
        /// </summary>
        /// <param name="previewToolViewModelFactory">
        /// The instance of the <see cref="IPreviewToolViewModelFactory"/> service which instantiates preview tool view models
        /// </param>
        /// <param name="wbPreviewTool">The instance of the white balance tool which is shared amongst plugins</param>
        [ComponentModel.ImportingConstructor]
        internal RgbWhiteBalanceCorrectionPlugin(
            IPreviewToolViewModelFactory previewToolViewModelFactory,
            [ComponentModel.Import("WhiteBalancePickColorTool", typeof(IPreviewTool))]
            IPreviewTool wbPreviewTool)
        {
            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (wbPreviewTool == null)
            {
                throw new ArgumentNullException("wbPreviewTool");
            }

            // Arguments are checked before any field is set, so a failed construction leaves no
            // half-built plugin.
            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.wbPreviewTool = wbPreviewTool;
        }

        /// <summary>
        /// Gets the unique identifier associated with this correction rollup
        /// </summary>
        public override Guid UIIdentifier
        {
            get { return this.identifier; }
        }

        /// <summary>
        /// Gets the display name associated with this correction rollup
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // The rollup label format receives the RGB text as its single argument.
                return string.Format(
                    Solvanex.Correction.WhiteBalance.Properties.Resources.RollupLabel,
                    Solvanex.Correction.WhiteBalance.Properties.Resources.RGB);
            }
        }

        /// <summary>
        /// Gets the <see cref="CorrectionType"/> associated with this correction plugin
        /// </summary>
        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Color; }
        }

        /// <summary>
        /// Generates the <see cref="WhiteBalanceViewModelRgb"/> associated with this correction plugin
        /// </summary>
        protected override WhiteBalanceViewModelRgb GenerateViewModel()
        {
            // Each call creates a new view model over the same shared pick tool.
            return new WhiteBalanceViewModelRgb(this.previewToolViewModelFactory, this.wbPreviewTool);
        }

        /// <summary>
        /// Generates the <see cref="HelpViewModel"/> associated with this correction plugin
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.WhiteBalanceHelpRGB);
        }
    }
}

/*
 * Supplies the horizon correction plugin: a HorizonPalette view backed by HorizonViewModel,
 * registered through MEF as one shared part. The container injects a preview-tool view-model
 * factory and the tool exported under the contract name "HorizonPreviewTool". Both are kept and
 * handed to each view model that GenerateViewModel builds. Display name and help text come from
 * the assembly's resources, and the identifier is a constant Guid.
 */
using LandeZa.OpticsPro.Interfaces;

using System;
using System.ComponentModel.Composition;

using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Horizon.View;
using Solvanex.Correction.Horizon.ViewModel;

using PelveNex.UI.Interfaces;

using CorrectionType = LandeZa.OpticsPro.Interfaces.CorrectionType;

namespace Solvanex.Correction.Horizon.Plugin
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HorizonCorrectionPlugin : CorrectionPluginBase<HorizonPalette, HorizonViewModel>
    {
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
        private readonly IPreviewTool horizonPreviewTool;

        /// <summary>
        /// Constant identifier returned by UIIdentifier, so it is the same for every instance and
        /// every run.
        /// </summary>
        private readonly Guid identifier = new Guid("{833BFBEC-100D-4D54-893F-66E03A0688E3}");

        [ImportingConstructor]
        internal HorizonCorrectionPlugin(IPreviewToolViewModelFactory previewToolViewModelFactory,
                                         [Import("HorizonPreviewTool", typeof(IPreviewTool))] IPreviewTool horizonPreviewTool)
        {
            // Both null checks run before any field is assigned, so a missing dependency fails
            // construction at once. HorizonViewModel repeats the same checks.
            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }
            if (horizonPreviewTool == null)
            {
                throw new ArgumentNullException("horizonPreviewTool");
            }

            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.horizonPreviewTool = horizonPreviewTool;
        }

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.PaletteName; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Geometry; }
        }

        /// <summary>
        /// Builds a new view model on each call, all sharing the one factory and preview tool held
        /// by this shared plugin.
        /// </summary>
        protected  override HorizonViewModel GenerateViewModel()
        {
            return new HorizonViewModel(this.previewToolViewModelFactory,
                                        this.horizonPreviewTool);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.HorizonHelp);
        }
    }
}

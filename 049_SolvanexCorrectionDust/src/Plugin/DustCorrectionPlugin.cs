/*
 * Registers the dust correction as a detail-type correction plugin. The constructor gets the
 * preview tool factory and the preview tool exported as "DustPreviewTool", checks both for null
 * and keeps them so GenerateViewModel can build a DustViewModel from them. Display name and help
 * text come from resources, and a fixed GUID ties the plugin to its UI tab. The Shared creation
 * policy makes the container reuse one instance.
 */
using JetBrains.Annotations;
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Dust.ViewModel;
using Solvanex.Correction.Dust.View;
using Solvanex.Correction.Dust.Properties;
using PelveNex.UI.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using PostSharp.Patterns.Model;

namespace Solvanex.Correction.Dust.Plugin
{
    /// <summary>
    /// Class used for dust correction plugin declaration.
    /// </summary>
    [NotifyPropertyChanged]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DustCorrectionPlugin : CorrectionPluginBase<DustPalette, DustViewModel>
    {
        #region Private fields

        [NotNull]
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

        [NotNull]
        private readonly IPreviewTool dustPreviewTool;

        // identifier represents the unique identifier of the UI tab linked with this plugin
        private readonly Guid identifier = new Guid("{9932BC7F-F743-4213-9802-7C3CA08A2594}");

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of DustCorrectionPlugin
        /// </summary>
        [ImportingConstructor]
        internal DustCorrectionPlugin([NotNull] IPreviewToolViewModelFactory previewToolViewModelFactory, [Import("DustPreviewTool")] IPreviewTool dustPreviewTool)
        {
            // These runtime checks are needed because the JetBrains NotNull attribute is only an
            // annotation and does not reject null itself; the second argument lacks even that
            // annotation.
            if (previewToolViewModelFactory == null)
                throw new ArgumentNullException("previewToolViewModelFactory");

            if (dustPreviewTool == null)
                throw new ArgumentNullException("dustPreviewTool");

            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.dustPreviewTool = dustPreviewTool;
        }

        #endregion

        #region Public methods and properties

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Detail;
            }
        }

        public override String DisplayName
        {
            get
            {
                return Resources.Dust;
            }
        }

        public override Guid UIIdentifier
        {
            get
            {
                return identifier;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Each call builds a new view model, but every one of them shares this plugin's single
        /// factory and preview tool instances.
        /// </summary>
        protected override DustViewModel GenerateViewModel()
        {
            return new DustViewModel(previewToolViewModelFactory, dustPreviewTool);
        }

        /// <summary>
        /// A new help view model is built per call, wrapping the dust help text from resources.
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.DustHelp);
        }

        #endregion
    }
}

using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Distortion.Properties;
using Solvanex.Correction.Distortion.View;
using Solvanex.Correction.Distortion.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Distortion.Plugin
{
    /// <summary>
    /// A single shared instance is exported, so every consumer sees the same identifier and view
    /// model factory.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DistortionCorrectionPlugin : CorrectionPluginBase<DistortionPalette, DistortionViewModel>
    {
        #region Accessors

        /// <summary>
        /// Gets the UI unique identifier.
        /// </summary>
        /// <value>
        /// The UI identifier.
        /// </value>
        public override Guid UIIdentifier
        {
            // This identifier is fixed, so changing it makes saved layouts and lookups keyed on it
            // stop matching this panel.
            get { return identifier; }
        }

        /// <summary>
        /// Gets the assocated correction type if some.
        /// </summary>
        /// <value>
        /// The type of the correction.
        /// </value>
        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Geometry; }
        }

        /// <summary>
        /// Gets the display name of the plugin.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get { return Resources.RollupLabel; }
        }

        /// <summary>
        /// Generates an instance of the plugin view model.
        /// </summary>
        /// <value>
        /// The plugin view model.
        /// </value>
        protected override DistortionViewModel GenerateViewModel()
        {
            // A fresh view model is created on each call; shared state lives in the controller,
            // not in the view model.
            return new DistortionViewModel();
        }

        /// <summary>
        /// Generates an instance of a help view model.
        /// </summary>
        /// <value>
        /// The help view model.
        /// </value>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.DistortionHelp);
        }

        #endregion

        #region Fields
        private readonly Guid identifier = new Guid("{90B47E9F-4A03-49F1-B44A-54241D51FF88}");

        #endregion
    }
}

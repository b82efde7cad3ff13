/*
 * Gives the host the correction's palette and view model through the plugin base class. It reports
 * a fixed identifier, a localized display name and the Detail correction type. MEF injects a scale
 * restriction notifier, which is kept and passed into every generated view model. The help view
 * model wraps a localized help text resource.
 */
using PostSharp.Patterns.Diagnostics;
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.LensSoftness.View;
using Solvanex.Correction.LensSoftness.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using Properties = Solvanex.Correction.LensSoftness.Properties;

namespace Solvanex.Correction.LensSoftness.Plugin
{
    /// <summary>
    /// Shared MEF plug-in that registers the bokeh palette under a fixed UI identifier and the
    /// LandeZa_DeBlurring correction type.
    /// </summary>
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    [Log]
    internal class LensSoftnessCorrectionPlugin : CorrectionPluginBase<LensSoftnessPalette, LensSoftnessViewModel>
    {
        /// <summary>
        /// Used only to build view models. It is never null, because the constructor rejects null.
        /// </summary>
        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        /// <summary>
        /// Readonly and initialized once, so UIIdentifier returns the same value on every call for
        /// this shared instance.
        /// </summary>
        private readonly Guid identifier = new Guid("{488BF9B6-D48C-4996-A7B3-16CD13C42465}");

        /// <summary>
        /// MEF calls this constructor with the imported notifier. A null import fails here with
        /// ArgumentNullException instead of later, when a view model is built.
        /// </summary>
        [ImportingConstructor]
        internal LensSoftnessCorrectionPlugin(IScaleRestrictionNotifier scaleRestrictionNotifier)
        {
            if (scaleRestrictionNotifier == null)
            {
                throw new ArgumentNullException("scaleRestrictionNotifier");
            }

            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.RollupLabel; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Detail; }
        }

        /// <summary>
        /// Each new view model receives this plugin's single notifier, so all of them follow the
        /// same scale changes.
        /// </summary>
        protected override LensSoftnessViewModel GenerateViewModel()
        {
            return new LensSoftnessViewModel(scaleRestrictionNotifier);
        }

        /// <summary>
        /// The help text comes from this assembly's resources, not the common ones used for the
        /// scale hint.
        /// </summary>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Correction.LensSoftness.Properties.Resources.LensSoftnessHelp);
        }
    }
}

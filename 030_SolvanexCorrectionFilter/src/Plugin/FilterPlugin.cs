/*
 * Plugs the filter correction into the host as a FilmPack correction, pairing the FilterPalette
 * view with FilterViewModel. MEF supplies the activation service and the filter feature. The
 * dispatcher helper and the color filter restriction come from singleton providers.
 * GenerateViewModel passes all four to the view model, and the help view model shows the
 * FilterHelp resource text.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Filter.Feature;
using Solvanex.Correction.Filter.View;
using LandeZa.OpticsPro.Activation.Restrictions;
using LandeZa.OpticsPro.Interfaces;
using LandeZaActivation;
using ColorFilterRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorFilterRestriction;
using PelveNex;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Filter.ViewModel;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.Filter.Plugin
{
    /// <summary>
    /// Plugin class for Filter
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FilterPlugin : CorrectionPluginBase<FilterPalette, FilterViewModel>
    {
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IFilterFeature feature;
        /// <summary>
        /// Fixed GUID returned by UIIdentifier, so the plugin's UI identity is the same in every
        /// run.
        /// </summary>
        private readonly Guid identifier = new Guid("{06416EB0-1AAA-4DE1-A6BD-9BE570C2FD8B}");
        private readonly IColorFilterRestriction colorFilterRestriction;

        /// <summary>
        /// Null dependencies are rejected here because the view model built later needs both of
        /// them.
        /// </summary>
        [ImportingConstructor]
        internal FilterPlugin(IActivationService activationService, IFilterFeature feature)
        {
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            this.activationService = activationService;
            dispatcherHelper = SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance;
            this.feature = feature;
            // Uses the same singleton provider that FilterValidator's parameterless constructor
            // uses, so the palette and the validator take the restriction from one source.
            colorFilterRestriction = SingletonProviderBase<ColorFilterRestriction, ColorFilterRestriction>.Instance;
        }

        #region ICorrection Members

        public override Guid UIIdentifier
        {
            get
            {
                return identifier;
            }
        }

        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.FilmPack;
            }
        }

        public override string DisplayName
        {
            get
            {
                // The header text comes from the RollupLabel resource, so it follows the current
                // resource culture.
                return Properties.Resources.RollupLabel;
            }
        }

        #endregion

        protected override FilterViewModel GenerateViewModel()
        {
            // Builds a new view model on each call, wired to the dependencies gathered in the
            // constructor.
            return new FilterViewModel(activationService, dispatcherHelper, feature, colorFilterRestriction);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.FilterHelp);
        }
    }
}

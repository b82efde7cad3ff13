/*
 * Registers the moire correction palette as a shared plugin. It returns a fixed UI identifier, a
 * localized display name and the Detail correction category, and builds the palette view model and
 * its help content on request. The constructor stores four dependencies and hands them unchanged
 * to every view model it generates. Each view model therefore uses the same activation service,
 * dispatcher helper, feature flag and scale notifier as the plugin.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Moire.Feature;
using Solvanex.Correction.Moire.View;
using Solvanex.Correction.Moire.ViewModel;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Moire.Plugin
{
    [Shared]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class RawMoireCorrectionPlugin : CorrectionPluginBase<MoirePalette, MoirePaletteViewModel>
    {
        private readonly IActivationService activationService;

        private readonly IDispatcherHelper dispatcherHelper;

        private readonly IMoireFeature feature;

        private readonly IScaleRestrictionNotifier scaleRestrictionNotifier;

        /// <summary>
        /// Returned by UIIdentifier; readonly, so the identity stays the same for the plugin's
        /// lifetime.
        /// </summary>
        private readonly Guid identifier = new Guid("{115E04AC-5776-4492-8220-0D8C1804D6CC}");

        /// <summary>
        /// Composition entry point; it takes the dispatcher helper from the shared singleton
        /// instance, so only three parts need to be imported.
        /// </summary>
        [ImportingConstructor]
        public RawMoireCorrectionPlugin(IActivationService activationService, IMoireFeature feature, IScaleRestrictionNotifier scaleRestrictionNotifier)
            : this(activationService, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance, feature, scaleRestrictionNotifier)
        {
        }

        /// <summary>
        /// Takes the dispatcher helper explicitly and rejects each null dependency here, so a
        /// missing part fails at construction rather than when a view model is built.
        /// </summary>
        internal RawMoireCorrectionPlugin(IActivationService activationService, IDispatcherHelper dispatcherHelper, IMoireFeature feature, IScaleRestrictionNotifier scaleRestrictionNotifier)
        {
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }

            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (scaleRestrictionNotifier == null)
            {
                throw new ArgumentNullException("scaleRestrictionNotifier");
            }

            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;
            this.feature = feature;
            this.scaleRestrictionNotifier = scaleRestrictionNotifier;
        }

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get { return Properties.Resources.RawMoireDescription; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Detail; }
        }

        /// <summary>
        /// Creates a new view model on each call, passing the instances captured by the
        /// constructor.
        /// </summary>
        protected override MoirePaletteViewModel GenerateViewModel()
        {
            return new MoirePaletteViewModel(activationService, dispatcherHelper, feature, scaleRestrictionNotifier);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.MoireHelp);
        }
    }
}

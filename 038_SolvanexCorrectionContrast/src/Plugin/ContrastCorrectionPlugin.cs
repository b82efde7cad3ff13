/*
 * Registers the contrast correction panel as a shared MEF part under the Light correction type,
 * with a fixed GUID and a label taken from resources. The importing constructor takes the
 * dispatcher helper from a singleton, while the second constructor accepts it directly. Both
 * constructors end up checking all three dependencies for null. GenerateViewModel builds a
 * composite ContrastViewModel from two children: a new basic-contrast child, and a fine-contrast
 * child that receives the stored activation service, dispatcher helper and feature.
 */
using System;
using System.ComponentModel.Composition;

using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Contrast.Properties;
using Solvanex.Correction.Contrast.View;
using Solvanex.Correction.Contrast.ViewModel;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Contrast.Feature;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Contrast.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ContrastCorrectionPlugin : CorrectionPluginBase<ContrastPalette, ContrastViewModel>
    {
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IFpContrastFeature fpContrastFeature;

        /// <summary>
        /// Fixed identifier returned by UIIdentifier; it is the same for every instance of the
        /// plugin.
        /// </summary>
        static readonly Guid identifier = new Guid("{992AC951-ACB2-4A1D-AA48-401F5F0EAFE4}");

        /// <summary>
        /// Composition supplies only the activation service and the feature. This constructor
        /// chains to the full constructor and passes the singleton DispatcherHelper instance as the
        /// third dependency.
        /// </summary>
        [ImportingConstructor]
        public ContrastCorrectionPlugin(IActivationService activationService, IFpContrastFeature fpContrastFeature)
            : this(activationService, SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance, fpContrastFeature)
        {
        }

        public ContrastCorrectionPlugin(IActivationService activationService, IDispatcherHelper dispatcherHelper, IFpContrastFeature fpContrastFeature)
        {
            // Each argument is checked before it is stored, so a null throws ArgumentNullException
            // naming that parameter and the constructor never finishes.
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }
            this.activationService = activationService;

            if (dispatcherHelper == null)
            {
                throw new ArgumentNullException("dispatcherHelper");
            }
            this.dispatcherHelper = dispatcherHelper;

            if (fpContrastFeature == null)
            {
                throw new ArgumentNullException("fpContrastFeature");
            }
            this.fpContrastFeature = fpContrastFeature;
        }

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Light; }
        }

        public override string DisplayName
        {
            get { return Resources.RollupLabel; }
        }

        /// <summary>
        /// Every call creates fresh child view models; only the three injected services are shared
        /// between them.
        /// </summary>
        protected override ContrastViewModel GenerateViewModel()
        {
            var solvanexContrastViewModel = new SolvanexContrastViewModel();
            var fpContrastViewModel = new FpContrastViewModel(activationService, dispatcherHelper, fpContrastFeature);
            return new ContrastViewModel(solvanexContrastViewModel, fpContrastViewModel);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.ContrastHelp);
        }
    }
}

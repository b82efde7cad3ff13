namespace Solvanex.Correction.Toning.Plugin
{
    using System;
    using System.ComponentModel.Composition;

    using Solvanex.Correction.Common.Plugin;
    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.Toning;
    using Solvanex.Correction.Toning.Feature;
    using Solvanex.Correction.Toning.Properties;
    using Solvanex.Correction.Toning.View;
    using Solvanex.Correction.Toning.ViewModel;

    using LandeZaActivation;

    using LandeZa.OpticsPro.Activation.Restrictions;
    using ColorModeStyleRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorModeStyleRestriction;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;
    using PelveNex.Reactive;

    /// <summary>
    /// Class to handle the Toning correction plugin
    /// </summary>
    [LandeZaExtension(DisableInheritance = false)]
    [LandeZaActivate(SegmentKey = Segments.IndividualOrMultipack, ReactiveFlag = StaticReactiveFlag.Always)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ToningCorrectionPlugin : CorrectionPluginBase<ToningPalette, ToningViewModel>
    {
        /// <summary>
        /// The <see cref="IActivationService"/>
        /// </summary>
        private readonly IActivationService activationService;

        /// <summary>
        /// The <see cref="IDispatcherHelper"/>
        /// </summary>
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>
        /// The <see cref="IToningFeature" />
        /// </summary>
        private readonly IToningFeature toningFeature;

        /// <summary>
        /// The <see cref="ISplitToningFeature" />
        /// </summary>
        private readonly ISplitToningFeature splitToningFeature;

        /// <summary>
        /// The <see cref="ColorModeStyleRestriction" />
        /// </summary>
        private readonly IColorModeStyleRestriction colorModeStyleRestriction;

        /// <summary>
        /// The plugin UI identifier
        /// </summary>
        private readonly Guid identifier = new Guid("{2F2DC351-B6CF-4F39-BD5D-6FA674F6F067}");

        /// <summary>
        /// Initializes a new instance of the <see cref="ToningCorrectionPlugin" /> class.
        /// </summary>
        /// <param name="activationService">The activation service.</param>
        /// <param name="toningFeature">The toning feature.</param>
        /// <param name="splitToningFeature">The split toning feature.</param>
        [ImportingConstructor]
        internal ToningCorrectionPlugin(IActivationService activationService, IToningFeature toningFeature, ISplitToningFeature splitToningFeature)
        {
            // All three imports are required, and a null one fails at composition rather than
            // later when the view-model is built.
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (toningFeature == null)
            {
                throw new ArgumentNullException("toningFeature");
            }

            if (splitToningFeature == null)
            {
                throw new ArgumentNullException("splitToningFeature");
            }

            this.activationService = activationService;
            // The dispatcher helper and the style restriction are shared singletons taken here,
            // not imports, so only the three constructor arguments are replaced by composition.
            this.dispatcherHelper = DispatcherHelper.Instance;
            this.toningFeature = toningFeature;
            this.splitToningFeature = splitToningFeature;
            this.colorModeStyleRestriction = ColorModeStyleRestriction.Instance;
        }

        /// <summary>
        /// Gets the <see cref="Guid" /> identifier of the UI provider.
        /// </summary>
        /// <value>
        /// The UI identifier.
        /// </value>
        public override Guid UIIdentifier
        {
            get
            {
                // This fixed identifier ties the plugin to its UI, so it must stay the same across
                // builds.
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the corresponding correction type.
        /// </summary>
        /// <value>The type of the correction.</value>
        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.FilmPack;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get
            {
                // The label comes from the resources on each read, so it follows the current
                // resource culture.
                return Solvanex.Correction.Toning.Properties.Resources.RollupLabel;
            }
        }

        /// <summary>
        /// Generate the view-model.
        /// </summary>
        /// <returns>A new instance of
        /// <see cref="ToningViewModel" />
        /// .</returns>
        protected override ToningViewModel GenerateViewModel()
        {
            // A new view-model is built on each call, and each one gets the same shared services,
            // so feature and restriction state is shared across them.
            return new ToningViewModel(this.activationService, this.dispatcherHelper, this.toningFeature, this.splitToningFeature, this.colorModeStyleRestriction);
        }

        /// <summary>
        /// Generates the help view model.
        /// </summary>
        /// <returns>
        /// A new instance of <see cref="HelpViewModel" />
        /// </returns>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            // The help page address is a localized resource string, so each culture can point to
            // its own page.
            return new HelpViewModel(Resources.ToningHelp);
        }
    }
}

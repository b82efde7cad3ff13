namespace Solvanex.Correction.ColorRendering.Plugin
{
    using System;
    using System.ComponentModel.Composition;
    using PelveNex;
    using PelveNex.Helpers;
    using LandeZa.OpticsPro.Activation.Restrictions;
    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.MainWindow;

    using PelveNex.Interfaces;

    using LandeZaActivation;
    using ColorRenderingRestriction = LandeZa.OpticsPro.Activation.Restrictions.ColorRenderingRestriction;

    using Solvanex.Correction.Common.Plugin;
    using Solvanex.Correction.Common.ViewModel;
    using Solvanex.Correction.ColorRendering.View;
    using Solvanex.Correction.ColorRendering.ViewModel;
    using Solvanex.Correction.ColorRendering.ICC;
    using Solvanex.Correction.ColorRendering.Properties;

    /// <summary>
    /// Class for the Color Rendering plugin
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ColorRenderingCorrectionPlugin : CorrectionPluginBase<ColorRenderingPalette, ColorRenderingViewModel>
    {
        #region Fields
        /// <summary>
        /// The correction UI identifier
        /// </summary>
        private readonly Guid identifier = new Guid("{822EAE01-152A-49E7-890E-DDAA1A873AAA}");
        /// <summary>
        /// The activation service
        /// </summary>
        private readonly IActivationService activationService;
        /// <summary> The dispatcher helper </summary>
        private readonly IDispatcherHelper dispatcherHelper;
        /// <summary> The main window service </summary>
        private readonly IMainWindowService mainWindowService;

        /// <summary>The color rendering icc profiles collection</summary>
        private readonly ColorRenderingIccProfilesCollection colorRenderingIccProfilesCollection;
        /// <summary> The opticsProElite feature </summary>
        private readonly IOpticsProEliteFeature opticsProEliteFeature;

        /// <summary> The color rendering restriction</summary>
        private readonly IColorRenderingRestriction colorRenderingRestriction;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorRenderingCorrectionPlugin" /> class.
        /// </summary>
        /// <param name="activationService">The activation service.</param>
        /// <param name="mainWindowService">The main window service.</param>
        /// <param name="opticsProEliteFeature">The opticsProElite feature. </param>
        ///   <param name="colorRenderingIccProfilesCollection">The Color Rendering Icc profile collection.</param>
        /// <exception cref="ArgumentNullException">activationService
        /// or
        /// mainWindowService</exception>
        [ImportingConstructor]
        internal ColorRenderingCorrectionPlugin(IActivationService activationService, IMainWindowService mainWindowService, IOpticsProEliteFeature opticsProEliteFeature,
            ColorRenderingIccProfilesCollection colorRenderingIccProfilesCollection)
            : this(activationService, mainWindowService, opticsProEliteFeature, colorRenderingIccProfilesCollection, SingletonProviderBase<ColorRenderingRestriction, ColorRenderingRestriction>.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorRenderingCorrectionPlugin" /> class.
        /// </summary>
        /// <param name="activationService">The activation service.</param>
        /// <param name="mainWindowService">The main window service.</param>
        /// <param name="opticsProEliteFeature">The opticsProElite feature. </param>
        /// <param name="colorRenderingIccProfilesCollection">The colorRenderingIccProfilesCollection.</param>
        /// <param name="colorRenderingRestriction">The color rendering restriction.</param>
        /// <exception cref="ArgumentNullException">
        /// activationService
        /// or mainWindowService
        /// or
        /// colorRenderingIccProfilesCollection
        /// or opticsProEliteFeature
        /// or colorRenderingRestriction</exception>
        internal ColorRenderingCorrectionPlugin(IActivationService activationService, IMainWindowService mainWindowService, 
            IOpticsProEliteFeature opticsProEliteFeature,
            ColorRenderingIccProfilesCollection colorRenderingIccProfilesCollection,
            IColorRenderingRestriction colorRenderingRestriction)
        {
            // The checks run in this order, not parameter order, so the first null found here
            // names the ArgumentNullException.
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }
            if (mainWindowService == null)
            {
                throw new ArgumentNullException("mainWindowService");
            }
            if (colorRenderingIccProfilesCollection == null)
            {
                throw new ArgumentNullException("colorRenderingIccProfilesCollection");
            }
            if (opticsProEliteFeature == null)
            {
                throw new ArgumentNullException("opticsProEliteFeature");
            }
            if (colorRenderingRestriction == null)
            {
                throw new ArgumentNullException("colorRenderingRestriction");
            }

            this.activationService = activationService;
            // Taken from the shared singleton rather than injected, so neither constructor can
            // replace it and it gets no null check.
            this.dispatcherHelper = SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance;
            this.mainWindowService = mainWindowService;
            this.colorRenderingIccProfilesCollection = colorRenderingIccProfilesCollection;
            this.opticsProEliteFeature = opticsProEliteFeature;
            // Through the importing constructor this is the same singleton the validators' default
            // constructors take, so the palette and the validators consult one restriction.
            this.colorRenderingRestriction = colorRenderingRestriction;
        }
        #endregion

        /// <summary>
        /// Gets the UI correction identifier. This is used to select an ui corresponding
        /// to this plugin.
        /// </summary>
        /// <value>
        /// The correction identifier.
        /// </value>
        public override Guid UIIdentifier
        {
            get
            {
                // UI selection matches on this fixed value, so it must stay equal to the
                // identifier the UI side expects.
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Read from resources on each access, so it follows the current UI culture.
                return Resources.ModuleDescription;
            }
        }

        /// <summary>
        /// Gets the type of the correction.
        /// </summary>
        /// <value>
        /// The type of the correction.
        /// </value>
        public override CorrectionType CorrectionType
        {
            get
            {
                return CorrectionType.Color;
            }
        }

        /// <summary>
        /// Generates this view model.
        /// </summary>
        /// <returns>The view model instance</returns>
        protected override ColorRenderingViewModel GenerateViewModel()
        {
            // The plugin is a shared part, so every view model built here receives the same
            // service, restriction and ICC profile collection instances.
            return new ColorRenderingViewModel(this.activationService, this.dispatcherHelper, this.mainWindowService, this.opticsProEliteFeature, this.colorRenderingRestriction, this.colorRenderingIccProfilesCollection);
        }

        /// <summary>
        /// Generate help view model.
        /// </summary>
        /// <returns>The view model instance</returns>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            // The help text comes from resources, like DisplayName.
            return new HelpViewModel(Resources.ColorRenderingHelp);
        }
    }
}

namespace Solvanex.Correction.Framing.Plugin
{
    using System;
    using System.ComponentModel.Composition;

    using PostSharp.Extensibility;

    using LandeZa.OpticsPro.Interfaces;
    using Solvanex.Correction.Framing.Feature;
    using Solvanex.Correction.Framing.ViewModel;
    using Solvanex.Correction.Framing.View;
    using Solvanex.Correction.Common.Plugin;
    using Solvanex.Correction.Common.ViewModel;

    using PelveNex.CorrectionEngine.Initialization;
    using PelveNex.CorrectionEngine.Interfaces.Resources;
    using PelveNex.Extensibility;
    using PelveNex.Helpers;
    using PelveNex.Interfaces;

    /// <summary>
    /// Framing correction plugin.
    /// </summary>
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FramingCorrectionPlugin : CorrectionPluginBase<FramingPalette, FramingViewModel>
    {
        #region Constant

        /// <summary>The UI identifier of palette. </summary>
        private readonly Guid identifier = new Guid("{997A1385-769E-4C7F-B397-72AEF35B6110}");

        /// <summary>The palette order. </summary>
        private const int PaletteOrder = 20;
        #endregion

        #region Champs

        /// <summary>The activation service. </summary>
        private readonly IActivationService activationService;

        /// <summary>The dispatcher helper. </summary>
        private readonly IDispatcherHelper dispatcherHelper;

        /// <summary>The framing feature. </summary>
        private readonly IFramingFeature feature;

        /// <summary>The frame collection. </summary>
        private readonly IFrameCollectionViewModel frameCollection;

        #endregion
        #region Constructeurs

        /// <summary>
        /// Initializes a new instance of the <see cref="FramingCorrectionPlugin"/> class.
        /// </summary>
        /// <param name="activationService">Le service d'activation.</param> 
        /// <param name="feature"> The framing feature.</param>
        /// <param name="appPaths">Cassette des applications.</param>
        [ImportingConstructor]
        internal FramingCorrectionPlugin(IActivationService activationService, IFramingFeature feature, IApplicationPaths appPaths)
            : this(activationService, feature, EngineInitializer.Instance.EngineSettings.GetFramePack(), appPaths, DispatcherHelper.Instance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FramingCorrectionPlugin"/> class.
        /// </summary>
        /// <param name="activationService">Le service d'activation.</param>
        /// <param name="feature"> The framing feature.</param>
        /// <param name="framePack">The frame pack.</param>
        /// <param name="appPaths">The app paths.</param>
        /// <param name="dispatcherHelper">The dispatcher helper.</param>
        internal FramingCorrectionPlugin(IActivationService activationService, IFramingFeature feature, IFramePack framePack, IApplicationPaths appPaths, IDispatcherHelper dispatcherHelper)
        {
            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            if (appPaths == null)
            {
                throw new ArgumentNullException("appPaths");
            }

            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;
            this.feature = feature;

            // A single frame collection is built per plugin and shared by every view model it
            // generates; a null frame pack is rejected by the collection constructor.
            this.frameCollection = new FrameCollectionViewModel(framePack, appPaths.ExecutablePath);
        }
        #endregion

        #region Properties / CorrectionPluginBase Membres

        /// <summary>
        /// Gets the UI identifier of the palette displayed by the module in the palettes stack.
        /// </summary>
        public override Guid UIIdentifier
        {
            // Fixed identifier, so the palette keeps the same identity across sessions.
            get { return this.identifier; }
        }

        /// <summary>
        /// Gets the type of the correction.
        /// </summary>
        /// <value>
        /// The type of the correction.
        /// </value>
        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.FilmPack; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public override string DisplayName
        {
            get { return Properties.Resources.Framing; }
        }

        /// <summary>
        /// Gets the default palette order.
        /// </summary>
        /// <value>
        /// The default palette order.
        /// </value>
        public override int DefaultPaletteOrder
        {
            // Position of this palette in the palettes stack when no user order applies.
            get { return FramingCorrectionPlugin.PaletteOrder; }
        }
        #endregion
        #region Methods / CorrectionPluginBase Membres

        /// <summary>
        /// Generates the view model.
        /// </summary>
        /// <returns>View model.</returns>
        protected override FramingViewModel GenerateViewModel()
        {
            // Each call creates a new view model that reuses the shared services and frame
            // collection.
            return new FramingViewModel(this.activationService, this.dispatcherHelper, this.feature, this.frameCollection);
        }

        /// <summary>
        /// Generates the help view model for the palette. (Displayed in help bubble)
        /// </summary>
        /// <returns>View model help for palette.</returns>
        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.FramingHelp);
        }
        #endregion
    }
}

/*
 * Registers the texture correction as a FilmPack-category palette plugin. The importing
 * constructor pulls the engine's texture pack and the global dispatcher helper, then delegates to
 * a second constructor that accepts them explicitly. The texture collection is built once per
 * plugin instance from the pack and the executable path. Every palette view model created by
 * `GenerateViewModel` shares that collection together with the activation service and feature.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Texture.Feature;
using Solvanex.Correction.Texture.View;
using Solvanex.Correction.Texture.ViewModel;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Resources;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Interfaces;

namespace Solvanex.Correction.Texture.Plugin
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class TextureCorrectionPlugin : CorrectionPluginBase<TexturePalette, TexturePaletteViewModel>
    {
        #region Constants

        /// <summary>
        /// Returned as `DefaultPaletteOrder`. It is the palette's default position relative to
        /// other correction palettes.
        /// </summary>
        private const int PaletteOrder = 30;
        #endregion Constants

        #region Fields

        /// <summary>
        /// A fixed GUID, so `UIIdentifier` is the same for every instance and every run.
        /// </summary>
        private readonly Guid identifier = new Guid("{6DA5B287-BC5B-4A05-AB01-D2B3E8F4606C}");
        private readonly IActivationService activationService;
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly ITextureFeature feature;
        private readonly ITextureCollectionViewModel textureCollection;

        #endregion Fields

        /// <summary>
        /// Resolves the texture pack from `EngineInitializer.Instance`, so the engine settings must
        /// be initialized before the composition container builds this part.
        /// </summary>
        [ImportingConstructor]
        internal TextureCorrectionPlugin(IActivationService activationService, ITextureFeature feature, IApplicationPaths appPaths)
            : this(activationService, feature, EngineInitializer.Instance.EngineSettings.GetTexturePack(), appPaths, DispatcherHelper.Instance)
        {
        }

        /// <summary>
        /// `texturePack` is not checked here, but a null value makes the
        /// `TextureCollectionViewModel` constructor throw `ArgumentNullException`.
        /// </summary>
        internal TextureCorrectionPlugin(IActivationService activationService, ITextureFeature feature, ITexturePack texturePack, IApplicationPaths appPaths, IDispatcherHelper dispatcherHelper)
        {
            if (activationService == null)
                throw new ArgumentNullException("activationService");
            if (feature == null)
                throw new ArgumentNullException("feature");
            if (appPaths == null)
                throw new ArgumentNullException("appPaths");

            this.activationService = activationService;
            this.dispatcherHelper = dispatcherHelper;
            this.feature = feature;
            this.textureCollection = new TextureCollectionViewModel(texturePack, appPaths.ExecutablePath);
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.FilmPack; }
        }

        public override string DisplayName
        {
            get { return Solvanex.Correction.Texture.Properties.Resources.TextureDescription; }
        }

        public override Guid UIIdentifier
        {
            get { return this.identifier; }
        }

        public override int DefaultPaletteOrder
        {
            get { return PaletteOrder; }
        }

        /// <summary>
        /// Each call creates a new view model, but all of them share this plugin's single texture
        /// collection.
        /// </summary>
        protected override TexturePaletteViewModel GenerateViewModel()
        {
            return new TexturePaletteViewModel(activationService, dispatcherHelper, feature, textureCollection);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Properties.Resources.TextureHelp);
        }
    }
}

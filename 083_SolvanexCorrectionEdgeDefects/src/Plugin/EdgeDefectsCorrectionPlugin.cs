/*
 * Describes the edge-defect palette to the correction UI: its fixed identifier, localized name,
 * FilmPack category and default order. It also builds the palette's view model and help content
 * when asked. The importing constructor takes the edge texture pack from the engine settings
 * singleton and the dispatcher from its singleton, then delegates to the full constructor. That
 * constructor builds one texture collection, which every generated view model shares.
 */
using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.EdgeDefects.Feature;
using Solvanex.Correction.EdgeDefects.Properties;
using Solvanex.Correction.EdgeDefects.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Initialization;
using PelveNex.CorrectionEngine.Interfaces.Resources;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Common.ViewModel;

namespace Solvanex.Correction.EdgeDefects.Plugin
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class EdgeDefectsCorrectionPlugin : CorrectionPluginBase<View.EdgeDefectsPalette, EdgeDefectsViewModel>
  {
    /// <summary>
    /// Returned by DefaultPaletteOrder as the palette's place in the default palette list.
    /// </summary>
    private const int PalleteOrder = 40;
    private readonly IActivationService activationService;
    private readonly IDispatcherHelper dispatcherHelper;
    private readonly IEdgeDefectsFeature feature;
    private readonly IEdgeDefectsCollectionViewModel edgeDefectsCollection;

    [ImportingConstructor]
    internal EdgeDefectsCorrectionPlugin(IActivationService activationService, IEdgeDefectsFeature feature, IApplicationPaths appPaths)
      : this(activationService, feature, EngineInitializer.Instance.EngineSettings.GetEdgeTexturePack(), appPaths, DispatcherHelper.Instance)
    {
    }

    /// <summary>
    /// edgeTexturePack and dispatcherHelper are not checked here; a null texture pack makes the
    /// collection constructor throw ArgumentNullException instead.
    /// </summary>
    internal EdgeDefectsCorrectionPlugin(IActivationService activationService, IEdgeDefectsFeature feature, IEdgeTexturePack edgeTexturePack, IApplicationPaths appPaths, IDispatcherHelper dispatcherHelper) 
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
      // Built once per plugin, with previews looked up under the executable path, so each
      // generated view model reuses the same entries.
      this.edgeDefectsCollection = new EdgeDefectsCollectionViewModel(edgeTexturePack, appPaths.ExecutablePath);
    }

    /// <summary>
    /// Fixed GUID returned by UIIdentifier, so the palette keeps the same identity every time it is
    /// created.
    /// </summary>
    private readonly Guid identifier = new Guid("{5B8E7E0C-6EC8-4B55-91E2-BFD2C1E03675}");

    public override Guid UIIdentifier
    {
      get
      {
        return this.identifier;
      }
    }

    public override string DisplayName
    {
      get
      {
        return Resources.DisplayName;
      }
    }

    public override CorrectionType CorrectionType
    {
      get
      {
        return CorrectionType.FilmPack;
      }
    }

    public override int DefaultPaletteOrder
    {
      get
      {
        return PalleteOrder;
      }
    }

    /// <summary>
    /// Each new view model gets this plugin's activation service, dispatcher, feature and shared
    /// texture collection.
    /// </summary>
    protected override EdgeDefectsViewModel GenerateViewModel()
    {
      return new EdgeDefectsViewModel(this.activationService, this.dispatcherHelper, this.feature, this.edgeDefectsCollection);
    }

    protected override HelpViewModel GenerateHelpViewModel()
    {
      return new HelpViewModel(Resources.EdgeDefectsHelp);
    }
  }
}

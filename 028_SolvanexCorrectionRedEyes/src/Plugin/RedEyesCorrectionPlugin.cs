/*
 * Registers the red-eye correction as a shared MEF part in the color category. It supplies the
 * display name, help text, a fixed UI identifier and the palette view model. The view model
 * receives the preview tool imported under the RedEyePreviewTool contract name.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.UI.Interfaces;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.RedEyes.Properties;
using Solvanex.Correction.RedEyes.View;
using Solvanex.Correction.RedEyes.ViewModel;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.RedEyes.Plugin
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class RedEyesCorrectionPlugin : CorrectionPluginBase<RedEyesPalette, RedEyesPaletteViewModel>
  {
    private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
    private readonly IPreviewTool redEyePreviewTool;
    /// <summary>
    /// A constant GUID, so UIIdentifier returns the same value on every call and across runs.
    /// </summary>
    private readonly Guid identifier = new Guid("{183934D4-02EC-4591-885F-CBE06EF50C6E}");

    /// <summary>
    /// MEF fills both parameters; the second must be the part exported as an IPreviewTool named
    /// RedEyePreviewTool.
    /// </summary>
    [ImportingConstructor]
    internal RedEyesCorrectionPlugin(IPreviewToolViewModelFactory previewToolViewModelFactory, [Import("RedEyePreviewTool", typeof (IPreviewTool))] IPreviewTool redEyePreviewTool)
    {
      this.previewToolViewModelFactory = previewToolViewModelFactory;
      this.redEyePreviewTool = redEyePreviewTool;
    }

    public override CorrectionType CorrectionType
    {
      get
      {
        return CorrectionType.Color;
      }
    }

    public override string DisplayName
    {
      get
      {
        return Resources.RedEyesDescription;
      }
    }

    public override Guid UIIdentifier
    {
      get
      {
        return this.identifier;
      }
    }

    protected override RedEyesPaletteViewModel GenerateViewModel()
    {
      // Each call builds a new view model, but all of them share the same imported factory and
      // preview tool.
      return new RedEyesPaletteViewModel(this.previewToolViewModelFactory, this.redEyePreviewTool);
    }

    protected override HelpViewModel GenerateHelpViewModel()
    {
      return new HelpViewModel(Resources.RedEyesHelp);
    }
  }
}

/*
 * Gives every target it creates the same preview agent by passing that agent to the target
 * factory. Disposing the preview disposes the agent.
 */
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Factories;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Calibration;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using IPreview = Solvanex.Preview.Interfaces.IPreview;
using ITarget = Solvanex.Preview.Interfaces.ITarget;

namespace Solvanex.Preview
{
  internal class Preview : IPreview
  {
    private readonly ITargetFactory targetFactory;
    private readonly IPreviewAgent previewAgent;

    internal Preview(
        [NotNull]ITargetFactory targetFactory,
        [NotNull]IPreviewAgent previewAgent)
    {
      this.targetFactory = targetFactory;
      this.previewAgent = previewAgent;
    }

    public void Dispose()
    {
      previewAgent.Dispose();
    }

    /// <summary>
    /// The NotNull contracts on settings, request and filter are checked before the body runs. The
    /// shared agent goes to the factory as its first argument, so any target made here runs on this
    /// preview's agent.
    /// </summary>
    public ITarget CreateTarget([NotNull]ICorrectionSettings settings, TargetMode mode, int priority, [NotNull]ITargetRequest request, [NotNull]ICorrectionFilter filter)
    {
      Log.Helper.Preview().Debug("Creating new {0} target with priority {1} and filter {2}", mode, priority, filter);
      return targetFactory.Create(previewAgent, mode, priority, settings, request, filter);
    }

  }

}

/*
 * Holds the edge-defect correction settings as plain auto-properties (on/off state, defect type,
 * intensity, random seed, edge position and toning), under a shared part creation policy.
 */
using System.ComponentModel.Composition;
using PelveNex.Extensibility;

namespace Solvanex.Correction.EdgeDefects
{
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class EdgeDefectsCorrection : IEdgeDefectsCorrection, PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionDescriptor<IEdgeDefectsCorrection>, ISharedModule
  {
    public bool Active { get; set; }

    public EdgeDefectType EdgeDefectType { get; set; }

    public float Intensity { get; set; }

    public int Seed { get; set; }

    public EdgeDefectsPosition Position { get; set; }

    public bool ApplyToning { get; set; }
  }
}

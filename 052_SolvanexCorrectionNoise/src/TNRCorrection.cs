using System.ComponentModel.Composition;

namespace Solvanex.Correction.Noise
{
    /// <summary>
    /// Shared part: one Active flag for all importers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TNRCorrection : ITNRCorrection
    {
        public bool Active { get; set; }
    }
}

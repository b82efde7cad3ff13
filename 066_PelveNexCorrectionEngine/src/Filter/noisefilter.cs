/*
 * An abstract filter whose native lifetime and disposal come from NativeTextureBase.
 */
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.CorrectionEngine.Filter
{
    public abstract class NoiseFilter : PelveNex.CorrectionEngine.Base.NativeTextureBase, IFilter
    {
        protected NoiseFilter()
        {
        }
    }
}

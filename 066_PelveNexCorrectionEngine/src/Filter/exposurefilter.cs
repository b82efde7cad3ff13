/*
 * An abstract filter whose native lifetime and disposal come from NativeBufferBase.
 */
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.CorrectionEngine.Filter
{
    public abstract class ExposureFilter : PelveNex.CorrectionEngine.Base.NativeBufferBase, IFilter
    {
        protected ExposureFilter()
        {
        }
    }
}

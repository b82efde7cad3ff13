/*
 * An abstract filter whose native lifetime and disposal come from NativeMemoryBase.
 */
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.CorrectionEngine.Filter
{
    public abstract class SharpenFilter : PelveNex.CorrectionEngine.Base.NativeMemoryBase, IFilter
    {
        protected SharpenFilter()
        {
        }
    }
}

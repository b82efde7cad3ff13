/*
 * An abstract filter whose native lifetime and disposal come from NativeHandleBase.
 */
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.CorrectionEngine.Filter
{
    public abstract class ToneFilter : PelveNex.CorrectionEngine.Base.NativeHandleBase, IFilter
    {
        protected ToneFilter()
        {
        }
    }
}

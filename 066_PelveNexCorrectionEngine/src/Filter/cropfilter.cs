/*
 * An abstract filter whose native lifetime and disposal come from NativeSpanBase.
 */
using PelveNex.CorrectionEngine.Interfaces.Agent;

namespace PelveNex.CorrectionEngine.Filter
{
    public abstract class CropFilter : PelveNex.CorrectionEngine.Base.NativeSpanBase, IFilter
    {
        protected CropFilter()
        {
        }
    }
}

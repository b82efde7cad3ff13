using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using PelveNex.CorrectionEngine.Interfaces.Filter;

namespace PelveNex.CorrectionEngine.Filter
{
    /// <summary>
    /// The engine-side object of DefaultFilter and OverrideFilter: settings forced by key on top of
    /// the target's correction settings. With none set it overrides nothing.
    /// </summary>
    internal sealed class NativeOverrideFilter
    {
        internal readonly Dictionary<string, object> Overrides = new Dictionary<string, object>();
    }

    /// <summary>
    /// Runs the correction settings as they are: no override.
    /// </summary>
    public class DefaultFilter : PelveNex.CorrectionEngine.Base.NativeSpanBase, IFilter
    {
        public DefaultFilter()
            : base(new NativeOverrideFilter())
        {
        }
    }

    /// <summary>
    /// Forces settings by key; a later value for the same key replaces the earlier one.
    /// </summary>
    public class OverrideFilter : PelveNex.CorrectionEngine.Base.NativeSpanBase, IFilter, IOverrideFilter
    {
        public OverrideFilter()
            : base(new NativeOverrideFilter())
        {
        }

        public void SetOverride(string key, object value)
        {
            ((NativeOverrideFilter)NativeObject).Overrides[key] = value;
        }
    }

    public class SimpleCorrectionFilter : PelveNex.CorrectionEngine.Base.NativeHandleBase, IFilter
    {
        public SimpleCorrectionFilter(string correctionName)
            : base(new LandeZa.SimpleCorrectionFilter(correctionName))
        {
        }
    }

    public class PartialCorrectionFilter : PelveNex.CorrectionEngine.Base.NativeHandleBase, IFilter
    {
        public PartialCorrectionFilter(string correctionName)
            : base(new LandeZa.PartialCorrectionFilter(correctionName))
        {
        }
    }

    public class AsShotFilter : PelveNex.CorrectionEngine.Base.NativeHandleBase, IFilter
    {
        public AsShotFilter()
            : base(new LandeZa.AsShotFilter())
        {
        }
    }
}

/*
 * Lets callers set one named override, holding a value of any type, on a filter.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Filter 
{
    public interface IOverrideFilter
    {
        void SetOverride(string key, object value);
    }
}

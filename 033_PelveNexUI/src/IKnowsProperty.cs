using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// An interface providing a way to know if a given property id known by this control.
    /// </summary>
    public interface IKnowsProperty
    {
        /// <summary>
        /// Returns true when this control handles the given property.
        /// </summary>
        bool Knows(IProperty i_prop);
    }
}

using System.Collections;

namespace PelveNex.PropertySources
{
    public delegate void PropertySourceItemChangedHandler(object sender, PropertySourceItemChangedEventArgs e);

    /// <summary>
    /// A set of properties found by id or by name (see <see cref="PropertySource"/>); enumerating
    /// it yields the properties.
    /// </summary>
    public interface IPropertySource : IEnumerable
    {
        IProperty this[PropertyId id] { get; }

        IProperty this[string name] { get; }

        int Count { get; }

        bool Set(IProperty prop, bool i_bWithValueChanged);

        bool Remove(PropertyId id);

        void Clear();

        event PropertySourceItemChangedHandler ItemChanged;

        IPropertySource Clone(bool i_bWithValueChanged);
    }
}

namespace PelveNex.PropertySources
{
    public delegate void PropertyValueChangeHandler(object sender, PropertyValueChangeEventArgs e);

    /// <summary>
    /// A named, typed value (see <see cref="Property"/>).
    /// </summary>
    public interface IProperty
    {
        PropertyId Id { get; }

        string Name { get; }

        PropertyType Type { get; }

        PropertyValue Value { get; set; }

        void SetValueQuiet(PropertyValue i_value);

        IProperty Clone(bool i_bWithValueChanged);

        event PropertyValueChangeHandler ValueChanged;
    }
}

using System;

namespace PelveNex.PropertySources
{
    /// <summary>
    /// Data associated to a property value change event.
    /// </summary>
    public class PropertyValueChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Stored exactly as passed. Null is not rejected, so Previous may be null.
        /// </summary>
        private IProperty _previousProperty;
        /// <summary>
        /// Creates a new PropetyChanged event data.
        /// </summary>
        /// <param name="i_previousProperty">The previous IProperty value.</param>
        public PropertyValueChangeEventArgs(IProperty i_previousProperty)
        {
            _previousProperty = i_previousProperty;
        }

        /// <summary>
        /// Previous IProperty value.
        /// </summary>
        public IProperty Previous
        {
            get { return _previousProperty; }
        }
    }

    /// <summary>
    /// Pairs the item after the change with the value-change data that caused it. Neither argument
    /// is checked for null.
    /// </summary>
    public class PropertySourceItemChangedEventArgs : EventArgs
    {
        private IProperty                    _property;
        private PropertyValueChangeEventArgs _changedArgs;

        /// <summary>
        /// Creates a new PropetyChanged event data.
        /// </summary>
        /// <param name="i_property">The new value of the item.</param>
        /// <param name="i_changedArgs">The value changed event data.</param>
        public PropertySourceItemChangedEventArgs(IProperty i_property, PropertyValueChangeEventArgs i_changedArgs)
        {
            _property    = i_property;
            _changedArgs = i_changedArgs;
        }

        /// <summary>
        /// The new Property value.
        /// </summary>
        public IProperty Item
        {
            get { return _property; }
        }

        /// <summary>
        /// The value changed event data.
        /// </summary>
        public PropertyValueChangeEventArgs ValueChangeArgs
        {
            get { return _changedArgs; }
        }

    }
}

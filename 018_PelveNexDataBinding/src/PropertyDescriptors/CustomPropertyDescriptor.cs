/*
 * Delegate shapes for reading and writing a value by field name on a component, typed by item and
 * value.
 */
using System.Linq.Expressions;
using PelveNex.DataBinding.Base;
using PelveNex.DataBinding.Helpers.Lock;

namespace PelveNex.DataBinding.PropertyDescriptors
{
    public delegate TValue CustomPropertyGetter<TItem, TValue>(string fieldName, TItem component);

    public delegate void CustomPropertySetter<TItem, TValue>(string fieldName, TItem component, TValue value);
}

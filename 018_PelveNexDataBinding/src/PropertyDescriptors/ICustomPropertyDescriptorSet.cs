/*
 * Contract for writing a typed value into an object of type TItem.
 */
namespace PelveNex.DataBinding.PropertyDescriptors
{
    public interface ICustomPropertyDescriptorSet<TItem, TValue>
    {
        void SetValue(TItem obj, TValue value);
    }
}

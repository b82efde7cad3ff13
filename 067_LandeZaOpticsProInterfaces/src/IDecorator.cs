namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Exposes the wrapped Decorated object. T is covariant, so an IDecorator&lt;Derived&gt;
    /// converts to IDecorator&lt;Base&gt;.
    /// </summary>
    public interface IDecorator<out T>
    {
        T Decorated { get; }
    }
}

namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;

    /// <summary>
    /// Base contract for the item, list and source builders, which share a string Prefix.
    /// </summary>
    public interface IDopBuilder
    {
        string Prefix { get; }
    }
}

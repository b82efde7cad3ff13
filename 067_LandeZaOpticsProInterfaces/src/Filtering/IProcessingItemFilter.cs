namespace LandeZa.OpticsPro.Interfaces.Filtering
{
    using PelveNex.Extensibility;

    /// <summary>
    /// Filter of the processing queue's items; exported by ProcessingItemFilterAttribute, so these
    /// filters are imported apart from the film strip's IDopItemFilter ones.
    /// </summary>
    public interface IProcessingItemFilter : IFilter, ISharedModule
    {
    }
}

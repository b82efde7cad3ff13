namespace LandeZa.OpticsPro.Interfaces.Processing
{
    /// <summary>
    /// Interface for return processing item in dop world
    /// </summary>
    public interface IDopProcessingItem : IProcessingItem
    {
        /// <summary>
        /// Gets item related to the processing item
        /// </summary>
        IDopItem Item { get; }
    }
}

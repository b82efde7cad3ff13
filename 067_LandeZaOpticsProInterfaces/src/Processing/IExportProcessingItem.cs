namespace LandeZa.OpticsPro.Interfaces.Processing
{
    /// <summary>
    /// A processing item queued by an export (the file export, the proof window): the processing
    /// checker looks these up in the queue to find outputs that would write over a queued input.
    /// It adds no member to IDopProcessingItem; callers read Status, ProcessingSource and Item.
    /// </summary>
    public interface IExportProcessingItem : IDopProcessingItem
    {
    }
}

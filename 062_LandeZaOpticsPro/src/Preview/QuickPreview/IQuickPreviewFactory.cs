using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Interfaces.Preview
{
    /// <summary>
    /// Gives the quick preview (a cached corrected preview, else an as-shot rendering) that a
    /// preview shows while its full rendering runs; null when none can be given.
    /// </summary>
    public interface IQuickPreviewFactory
    {
        IQuickPreview GetQuickPreview(IDopItem item, PreviewPriority previewPriority);
    }
}

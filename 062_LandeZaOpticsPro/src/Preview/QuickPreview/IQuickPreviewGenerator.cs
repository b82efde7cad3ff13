/*
 * Single-method contract that produces a quick preview on demand.
 */
namespace LandeZa.OpticsPro.Preview.QuickPreview
{
    public interface IQuickPreviewGenerator
    {
        void ProcessPreview();
    }
}

/*
 * Exposes a preview tool target that callers can both read and replace.
 */
namespace PelveNex.UI.Viewing.Tools
{
    public interface IPreviewToolTargetProvider
    {
        IPreviewToolTarget Target
        {
            get;
            set;
        }
    }
}

/*
 * Exposes a preview mode target that callers can both read and replace.
 */
namespace PelveNex.UI.Viewing.Modes
{
    public interface IPreviewModeTargetProvider
    {
        IPreviewModeTarget Target
        {
            get;
            set;
        }
    }
}

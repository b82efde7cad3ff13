/*
 * Lets code show error text on a surface whose rendered size it can read.
 */
namespace PelveNex.UI.UI.Viewing.Display
{
    public interface IDisplayError
    {
        double ActualHeight { get; }
        double ActualWidth { get; }

        void SetErrorText(string text);
    }
}

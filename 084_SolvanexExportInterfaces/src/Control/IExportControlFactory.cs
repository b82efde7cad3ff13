/*
 * Builds the WPF content for an export session, together with a description of the window that
 * hosts it.
 */
using System.Windows;
using Solvanex.Export.Interfaces.Session;

namespace Solvanex.Export.Interfaces.Control
{
    public interface IExportControlFactory
    {
        IWindowDescription CreateWindowDescription(IExportSession session);
        FrameworkElement Create(IExportSession exportSession);
    }
}

namespace Solvanex.Export.Views
{
    using Solvanex.UI.Controls;

    /// <summary>
    /// Dialog hosting an export plug-in's control; the export service sets its content, size and
    /// title from the plug-in and starts the export when it closes with a true dialog result.
    /// </summary>
    public class ExportWindow : DopWindow
    {
    }
}

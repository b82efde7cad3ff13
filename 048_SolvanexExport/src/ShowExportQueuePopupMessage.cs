namespace Solvanex.Export
{
    /// <summary>
    /// Sent through the default messenger to toggle the export queue popup again at its last
    /// button, e.g. after the cancel question of an export closed it.
    /// </summary>
    public class ShowExportQueuePopupMessage
    {
    }
}

/*
 * Tracks the stage of an export; the default zero value is Undefined.
 */
namespace Solvanex.Export.Interfaces.ExportStatus
{
    public enum ExportStatus
    {
        Undefined = 0,
        Waiting,
        InProgress,
        Done
    }
}

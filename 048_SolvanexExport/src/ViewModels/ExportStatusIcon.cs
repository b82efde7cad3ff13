/*
 * Undefined is the first member, so it is the enum's default value.
 */
namespace Solvanex.Export.ViewModels
{
    public enum ExportStatusIcon
    {
        Undefined,
        ExportingWithError,
        Error,
        Cancelled,
        Exporting,
        Finished,
        Waiting
    }
}

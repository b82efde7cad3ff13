/*
 * Availability states for a database directory; Undefined is the zero default value.
 */
namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    public enum DatabaseDirectoryAvailability
    {
        Undefined = 0,
        Available = 1,
        NotFound = 2,
        NotConnected = 3,
        Timeout = 4,
    }
}

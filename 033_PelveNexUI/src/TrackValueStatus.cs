/*
 * Enumerates whether a tracked value is valid, undetermined or empty.
 */
namespace PelveNex.UI
{
    public enum TrackValueStatus
    {
        Valid,
        Undetermined,
        Empty
    }
}

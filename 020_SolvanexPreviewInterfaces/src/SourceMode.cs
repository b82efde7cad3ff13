/*
 * Selects whether a preview source reads the original or the screennail.
 */
namespace Solvanex.Preview.Interfaces
{
    public enum SourceMode
    {
        Original,
        Screennail
    }
}

/*
 * Kinds of image an ImageChangedEventArgs can report. Undefined is what its field holds until it
 * is set.
 */
namespace Solvanex.Preview.Interfaces
{
    public enum ImageKind
    {
        Undefined,
        Cache,
        Screennail,
        AsShot,
        Fallback,
        Final
    }
}

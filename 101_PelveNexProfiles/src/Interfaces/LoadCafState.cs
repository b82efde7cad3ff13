/*
 * Stages reported through LoadCafStateChanged while CAF files are being loaded.
 */
namespace PelveNex.Profiles.Interfaces
{
    public enum LoadCafState
    {
        CafLoading,
        CafLoaded,
        CafLoadError,
        AddingCafsStarted,
        AddingCafsEnded
    }
}

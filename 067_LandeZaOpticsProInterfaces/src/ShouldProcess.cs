/*
 * Per-item processing decision, with two members that give specific reasons for refusal.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public enum ShouldProcess
    {
        No,
        Yes,
        Done,
        Ignore,
        NoNoExifAvailable,
        NoUnsupportedCameraBody
    }
}

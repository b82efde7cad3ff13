/*
 * Thumbnail display choice: always shown, always hidden, or on mouse-over.
 */
namespace LandeZa.OpticsPro.Interfaces.Preferences
{
    public enum PrefsShowThumbnail
    {
        AlwaysOn,
        AlwaysOff,
        OnMouseOver
    }
}

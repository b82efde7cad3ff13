/*
 * Declares callback signatures for source status changes, current list switches, customize context
 * swaps, and settings changes reported as previous and current hash values.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    public delegate void CafStatusChangedEventHandler(IDopSingleSource source);

    public delegate void CurrentListChangedHandler(object sender, CurrentListChangedEventArgs args);

    public delegate void CustomizeContextChangedHandler(ICustomizeContext oldContext, ICustomizeContext newContext);

    public delegate void EndSettingsChangedHandler(ICorrectionSettings sender, long previousSettingsHash, long currentSettingsHash);
}

/*
 * Pairs an ICC profile key with its display name.
 */
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.Interfaces
{
    public interface IDopIccProfile
    {
        ImageIccProfile Key { get; }
        string Name { get; }
    }
}

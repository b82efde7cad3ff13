/*
 * Kinds of menu entry a film pack can appear as; FilmPackFeatureViewModel defaults to Activable.
 */
namespace LandeZa.OpticsPro.Activation.UI
{
    public enum FilmPackMenuEntryType
    {
        Testable,
        Upgradable,
        Activable,
        DemoUpgradable
    }
}

/*
 * Lists three updater modes, with Normal as the default zero value.
 */
using System.Windows;

namespace LandeZa.OpticsPro.UI
{
    public enum UpdaterKind
    {
        Normal,

        NormalDynamic,

        UpdaterOnly,
    }
}

/*
 * Identifies the main navigation tabs, where Undefined carries no Description, and defines the
 * callback that receives the newly selected tab.
 */
using System.ComponentModel;

namespace LandeZa.OpticsPro.Interfaces
{
    public enum ApplicationNavigationTab
    {
        Undefined,

        [Description("Import")]
        Import,

        [Description("Customize")]
        Customize,

        [Description("Process")]
        Process
    }

    public delegate void ApplicationNavigationTabChangedHandler(ApplicationNavigationTab newTab);
}

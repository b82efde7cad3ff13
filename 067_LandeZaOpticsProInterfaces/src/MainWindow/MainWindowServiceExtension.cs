/*
 * Lets callers fetch the IMainWindowService module by calling MainWindow() on a Services value,
 * which goes through the service locator of Services.Helper.
 */
using System.ComponentModel.Composition.Hosting;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Interfaces.MainWindow
{
    // static class used to extends Services enum
    public static class MainWindowServiceExtension
    {
        public static IMainWindowService MainWindow(this Services serviceHelper)
        {
            return Services.Helper.ServiceLocator().GetModule<IMainWindowService>();
        }
    }
}

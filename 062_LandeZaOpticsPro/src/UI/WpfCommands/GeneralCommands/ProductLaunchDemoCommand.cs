/*
 * Offers to start a demo of a testable feature that is passed as the command parameter, and opens
 * that feature's start-demo dialog over the main window.
 */
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ProductLaunchDemoCommand", typeof(BaseCommand))]
    public class ProductLaunchDemoCommand : GeneralCommand
    {
        #region Overrides

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            ITestableFeature itf = e.Parameter as ITestableFeature;
            // Enabled only for an ITestableFeature that is not valid, has a valid clock and is not
            // already a demo; any other parameter disables the command.
            e.CanExecute = (itf != null) && !itf.IsValid
                && itf.IsClockValid
                && !itf.IsDemo;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            ITestableFeature itf = e.Parameter as ITestableFeature;
            if (itf != null)
            {
                itf.ShowStartDemoDialog(Application.Current.MainWindow);
            }
        }

        #endregion
    }
}

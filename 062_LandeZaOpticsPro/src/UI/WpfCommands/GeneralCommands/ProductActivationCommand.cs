/*
 * Lets the user activate a licensable feature that is passed as the command parameter. The command
 * is enabled only for an IActivableFeature whose clock is valid. Running it opens that feature's
 * activation dialog over the application main window.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation;
using LandeZa.OpticsPro.Activation.UI;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
using Solvanex.UI.Commands;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ProductActivationCommand", typeof(BaseCommand))]
    public class ProductActivationCommand : GeneralCommand
    {
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;
            IActivableFeature feature = e.Parameter as IActivableFeature;
            // A null parameter or one that is not an IActivableFeature leaves canExecute false,
            // which disables the command.
            if (feature != null && feature.IsClockValid)
            {
                // FilmPack features defer to FilmPackActivationConstraint; any other feature can
                // be activated only while it is not yet activated.
                if (feature is IFilmPackFeature)
                {
                    canExecute = FilmPackActivationConstraint.CanActivate(feature as IFilmPackFeature);
                }
                else
                {
                    canExecute = !feature.IsActivated;
                }
            }

            e.CanExecute = canExecute;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var activableFeature = e.Parameter as IActivableFeature;
            if (activableFeature != null)
            {
                // The parameter is cast again here because Executed receives it separately from
                // CanExecute; anything else is ignored.
                activableFeature.ShowActivationDialog(System.Windows.Application.Current.MainWindow);
            }
        }
    }
}

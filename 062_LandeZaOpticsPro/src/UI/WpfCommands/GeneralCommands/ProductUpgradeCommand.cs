/*
 * Offers an upgrade from the Essential edition for the feature passed as the command parameter.
 * Running it opens that feature's activation dialog over the main window.
 */
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.UI;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
using Solvanex.UI.Commands;
using System.Windows;
using System.Windows.Input;
using LandeZaActivation;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("ProductUpgradeCommand", typeof(BaseCommand))]
    public class ProductUpgradeCommand : GeneralCommand
    {
        #region Overrides

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // An OpticsPro feature qualifies when its clock is valid and its edition is Essential,
            // whether or not it is activated.
            var oproFeature = e.Parameter as IOpticsProFeature;
            if (oproFeature != null)
            {
                e.CanExecute = oproFeature.IsClockValid && oproFeature.Edition == Edition.Essential;
            }
            else
            {
                // A FilmPack 3 feature must also be activated before it can be upgraded; any other
                // parameter disables the command.
                var ffpFeature = e.Parameter as IFilmPack3Feature;
                if (ffpFeature != null)
                {
                    e.CanExecute = ffpFeature.IsClockValid && ffpFeature.IsActivated && ffpFeature.Edition == Edition.Essential;
                }
                else
                {
                    e.CanExecute = false;
                }
            }
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Executed takes any IActivableFeature, so it relies on CanExecute having filtered the
            // parameter.
            var activableFeature = e.Parameter as IActivableFeature;
            if (activableFeature != null)
            {
                activableFeature.ShowActivationDialog(System.Windows.Application.Current.MainWindow);
            }
        }

        #endregion
    }
}

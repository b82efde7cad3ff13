/*
 * Switches a FilmPack 3 feature that is running as a demo between its Essential and Expert demo
 * editions. CanExecute allows this only for a demo that has not expired and whose clock is valid.
 * Execute can ask the user to confirm, then flips DemoEdition and reloads the activation services
 * so the change takes effect.
 */
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using LandeZaActivation;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PostSharp.Aspects;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("ProductSwitchDemoCommand", typeof(BaseCommand))]
    public class ProductSwitchDemoCommand : GeneralCommand
    {
        /// <summary>
        /// Set by the constructors: the parameterless one asks the user to confirm, while the other
        /// lets the caller skip the prompt.
        /// </summary>
        private readonly bool askConfirmation;
        #region Constructor

        public ProductSwitchDemoCommand()
        {
            askConfirmation = true;
        }

        public ProductSwitchDemoCommand(bool confirm)
        {
            this.askConfirmation = confirm;
        }
        #endregion

        #region Overrides

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IFilmPack3Feature ffp = e.Parameter as IFilmPack3Feature;
            if (ffp != null)
            {
				// The command is enabled only when all three conditions hold, for example a demo
				// with a valid clock that has not expired.
				e.CanExecute = ffp.IsDemo && !ffp.IsExpired && ffp.IsClockValid;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter == null)
                return;

            IFilmPack3Feature ffp = e.Parameter as IFilmPack3Feature;
            if ((ffp != null) && ffp.IsDemo)
            {
                // Starts as Yes so that, when no confirmation is asked, the switch goes ahead.
                LandeZaMessageBoxResult mboxResult = LandeZaMessageBoxResult.Yes;

                IActivationService activationService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IActivationService>();                

                if(this.askConfirmation)
                {
                    // The message names the edition the demo will switch to: an Essential demo
                    // gets the Expert text, and the prompt shows the feature name followed by its
                    // current edition.
                    string resourceToShow = (ffp.DemoEdition == FilmPack3Edition.Essential ? Resources.ConfirmProductSwitchDemoExpert : Resources.ConfirmProductSwitchDemoEssential);
                    mboxResult = LandeZaMessageBox.Show(string.Format(resourceToShow, ffp.DisplayNameAndVersion + " " + ffp.DemoEdition), MainWindow.MainWin.Title,
				                    LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question);
                }
                    
                if (mboxResult == LandeZaMessageBoxResult.Yes)
                {
                    // Toggles between the two editions only; the service reload afterwards is what
                    // makes the rest of the application see the new edition.
                    ffp.DemoEdition = (ffp.DemoEdition == FilmPack3Edition.Essential ? FilmPack3Edition.Expert : FilmPack3Edition.Essential);

                    // reload all services
                    activationService.Reload();
                }
            }
        }

        #endregion
    }
}

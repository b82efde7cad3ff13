/*
 * Provides a shared exported command that switches the film-pack demo to its other edition,
 * enabled only while the feature reports CanSwitchDemo. The importing constructor always asks for
 * confirmation first. The internal constructor can skip the question, in which case the switch
 * runs directly.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Activation.Properties;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;
 
namespace LandeZa.OpticsPro.Activation.Commands
{
  [ExportModuleType("FilmPackSwitchDemoCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class FilmPackSwitchDemoCommand : ActivationCommand
  {
    private readonly bool askConfirmation;
    private readonly FilmPackAllFeature filmPackAllFeature;
 
    [ImportingConstructor]
    public FilmPackSwitchDemoCommand(FilmPackAllFeature filmPackAllFeature) : this(true, filmPackAllFeature)
    {
    }
 
    internal FilmPackSwitchDemoCommand(bool confirm, FilmPackAllFeature filmPackAllFeature)
    {
      if (filmPackAllFeature == null)
        throw new ArgumentNullException("filmPackAllFeature");
 
      this.filmPackAllFeature = filmPackAllFeature;
      this.askConfirmation = confirm;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = filmPackAllFeature.CanSwitchDemo;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // Starts as Yes, so when confirmation is off the check below passes and the switch happens
      // without a prompt.
      LandeZaMessageBoxResult landeZaMessageBoxResult = LandeZaMessageBoxResult.Yes;
      // The message text depends on the current demo edition: Essential picks the prompt for
      // switching to Elite, and any other edition picks the prompt for Essential. The feature's
      // name and version fill the placeholder, and Yes is the default button.
      if (askConfirmation)
        landeZaMessageBoxResult = LandeZaMessageBox.Show(string.Format(filmPackAllFeature.DemoEdition == Edition.Essential ? Resources.ConfirmProductSwitchDemoElite : Resources.ConfirmProductSwitchDemoEssential, filmPackAllFeature.DemoDisplayNameAndVersion), Application.Current.MainWindow.Title, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes);
      // No, or closing the box, leaves the demo unchanged.
      if (landeZaMessageBoxResult != LandeZaMessageBoxResult.Yes)
        return;
      filmPackAllFeature.SwitchDemoEdition();
    }
  }
}

/*
 * Provides a shared exported command that is enabled while the film-pack feature reports it can
 * upgrade. Running it opens that feature's activation dialog owned by the application's main
 * window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility.Attributes;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;
 
namespace LandeZa.OpticsPro.Activation.Commands
{
  [ExportModuleType("FilmPackActivationCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class FilmPackActivationCommand : ActivationCommand
  {
    private readonly FilmPackAllFeature filmPackAllFeature;
 
    [ImportingConstructor]
    public FilmPackActivationCommand(FilmPackAllFeature filmPackAllFeature)
    {
      // The feature is required; a missing import fails at construction instead of when the
      // command runs.
      if (filmPackAllFeature == null)
        throw new ArgumentNullException("filmPackAllFeature");
 
      this.filmPackAllFeature = filmPackAllFeature;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = filmPackAllFeature.CanUpgrade;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // The owner window comes from Application.Current, not from a window service.
      filmPackAllFeature.ShowActivationDialog(Application.Current.MainWindow);
    }
  }
}

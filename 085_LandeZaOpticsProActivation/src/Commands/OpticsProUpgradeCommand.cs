/*
 * Provides a shared exported command for moving OpticsPro up from the Essential edition. It opens
 * the same activation dialog as the activation command, but its enabled state depends on the
 * edition instead of the activation flag.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;
 
namespace LandeZa.OpticsPro.Activation.Commands
{
  [ExportModuleType("OpticsProUpgradeCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class OpticsProUpgradeCommand : ActivationCommand
  {
    private readonly IOpticsProFeature opticsProFeature;
 
    [ImportingConstructor]
    public OpticsProUpgradeCommand(IOpticsProFeature opticsProFeature)
    {
      if (opticsProFeature == null)
        throw new ArgumentNullException("opticsProFeature");
 
      this.opticsProFeature = opticsProFeature;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Enabled only for the Essential edition with a valid clock; Elite or any other edition
      // disables it.
      e.CanExecute = opticsProFeature.IsClockValid && opticsProFeature.Edition == Edition.Essential;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      opticsProFeature.ShowActivationDialog(Application.Current.MainWindow);
    }
  }
}

/*
 * Provides a shared exported command that opens the OpticsPro activation dialog over the
 * application main window. It is enabled only while the feature's clock is valid and the product
 * is not yet activated.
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
  [ExportModuleType("OpticsProActivationCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class OpticsProActivationCommand : ActivationCommand
  {
    private readonly IOpticsProFeature opticsProFeature;
 
    [ImportingConstructor]
    public OpticsProActivationCommand(IOpticsProFeature opticsProFeature)
    {
      if (opticsProFeature == null)
        throw new ArgumentNullException("opticsProFeature");
 
      this.opticsProFeature = opticsProFeature;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Both conditions must hold: an activated product, or one whose clock is not valid, gets a
      // disabled command.
      e.CanExecute = opticsProFeature.IsClockValid && !opticsProFeature.IsActivated;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      opticsProFeature.ShowActivationDialog(Application.Current.MainWindow);
    }
  }
}

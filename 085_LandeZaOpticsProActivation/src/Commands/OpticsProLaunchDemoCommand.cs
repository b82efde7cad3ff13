/*
 * Provides a shared exported command that opens the OpticsPro start-demo dialog over the
 * application main window. It is enabled only when there is no valid license, the clock is valid
 * and no demo is already running.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility.Attributes;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Commands;
using Solvanex.UI.DialogBox;
 
namespace LandeZa.OpticsPro.Activation.Commands
{
  [ExportModuleType("OpticsProLaunchDemoCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class OpticsProLaunchDemoCommand : ActivationCommand
  {
    private readonly IOpticsProFeature opticsProFeature;
 
    [ImportingConstructor]
    public OpticsProLaunchDemoCommand(IOpticsProFeature opticsProFeature)
    {
      if (opticsProFeature == null)
        throw new ArgumentNullException("opticsProFeature");
 
      this.opticsProFeature = opticsProFeature;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // For example, a running demo with a valid clock has IsDemo true, which disables the
      // command.
      e.CanExecute = !opticsProFeature.IsValid && opticsProFeature.IsClockValid && !opticsProFeature.IsDemo;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      opticsProFeature.ShowStartDemoDialog(Application.Current.MainWindow);
    }
  }
}

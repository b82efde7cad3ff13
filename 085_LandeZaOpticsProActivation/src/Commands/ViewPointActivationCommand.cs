/*
 * Provides a shared exported command that opens the ViewPoint activation dialog. It is enabled
 * while the ViewPoint feature is not activated. Unlike the OpticsPro and film-pack commands, it
 * takes the owner window from the injected main-window service rather than from
 * Application.Current.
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
  [ExportModuleType("ViewPointActivationCommand", typeof(BaseCommand))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ViewPointActivationCommand : ActivationCommand
  {
    private readonly IMainWindowService mainWindowService;
    private readonly ViewPointAllFeature viewPointAllFeature;
 
    [ImportingConstructor]
    public ViewPointActivationCommand(IMainWindowService mainWindowService, ViewPointAllFeature viewPointAllFeature)
    {
      // Both imports are required; a null argument fails at construction.
      if (mainWindowService == null)
        throw new ArgumentNullException("mainWindowService");
 
      if (viewPointAllFeature == null)
        throw new ArgumentNullException("viewPointAllFeature");
 
      this.mainWindowService = mainWindowService;
      this.viewPointAllFeature = viewPointAllFeature;
    }
 
    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Depends only on activation, with no clock check, unlike the OpticsPro activation command.
      e.CanExecute = !viewPointAllFeature.IsActivated;
    }
 
    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // The dialog is owned by the window that the service reports as main.
      viewPointAllFeature.ShowActivationDialog(mainWindowService.MainWindow);
    }
  }
}

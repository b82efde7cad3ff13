/*
 * Switches to the Import tab on Ctrl+F1, but first tries to leave preset edit mode on the shared
 * preset manager and stays on the current tab if that mode cannot be turned off.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PresetManager;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("ImportTabSelectCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class ImportTabSelectCommand : MainCommand
  {
    private readonly IApplicationNavigationService applicationNavigationService;

    [ImportingConstructor]
    public ImportTabSelectCommand(IApplicationNavigationService applicationNavigationService)
      : base(Key.F1, ModifierKeys.Control)
    {
      this.applicationNavigationService = applicationNavigationService;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      PresetManager.PresetManager sharedPresetManager = PresetManager.PresetManager.SharedPresetManager;
      bool? editActivated = sharedPresetManager.EditActivated;
      // A null or false EditActivated goes straight to the tab switch.
      if (editActivated.HasValue)
      {
        editActivated = sharedPresetManager.EditActivated;
        if (editActivated.Value)
        {
          sharedPresetManager.EditActivated = new bool?(false);
          // The value is read back after being set to false; if it is still true, the event is
          // marked handled and the tab does not change.
          editActivated = sharedPresetManager.EditActivated;
          if (editActivated.Value)
          {
            e.Handled = true;
            return;
          }
        }
      }
      this.applicationNavigationService.SelectTab(ApplicationNavigationTab.Import);
    }

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Always enabled, because the edit-mode check happens during execution instead.
      e.CanExecute = true;
    }
  }
}

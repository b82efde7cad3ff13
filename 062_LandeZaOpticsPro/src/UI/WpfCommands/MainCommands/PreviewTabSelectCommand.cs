/*
 * Selects the Customize tab on Ctrl+F2 through the injected navigation service; unlike the Import
 * tab command, it does not check preset edit mode first.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("PreviewTabSelectCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class PreviewTabSelectCommand : MainCommand
  {
    private readonly IApplicationNavigationService applicationNavigationService;

    [ImportingConstructor]
    public PreviewTabSelectCommand(IApplicationNavigationService applicationNavigationService)
      : base(Key.F2, ModifierKeys.Control)
    {
      this.applicationNavigationService = applicationNavigationService;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      this.applicationNavigationService.SelectTab(ApplicationNavigationTab.Customize);
    }

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Always enabled, so the gesture works whatever the current selection or tab.
      e.CanExecute = true;
    }
  }
}

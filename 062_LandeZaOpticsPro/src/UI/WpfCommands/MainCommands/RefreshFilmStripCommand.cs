/*
 * Reloads the items of the selection manager's current list on F5, and does nothing when there is
 * no current list.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  using Services = PelveNex.Extensibility.Services;
  [ExportModuleType("RefreshFilmStripCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class RefreshFilmStripCommand : MainCommand
  {
    /// <summary>
    /// Resolved from the service locator during construction rather than imported by the container.
    /// </summary>
    private readonly IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>(null);

    public RefreshFilmStripCommand()
      : base(Key.F5)
    {
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      if (this.selectionManager.CurrentList != null)
        this.selectionManager.CurrentList.RefreshItems();
      // The event is marked handled in both cases, so F5 does not route on to other handlers.
      e.Handled = true;
    }
  }
}

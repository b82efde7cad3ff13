/*
 * Undoes the last change in the customize context on Ctrl+Z, and is enabled only while that
 * service reports CanUndo; RedoCommand is its counterpart on Ctrl+Y.
 */
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.Windows.Input;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Commands;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  using Services = PelveNex.Extensibility.Services;
  /// <summary>
  /// Exported under IBaseCommand and ISharedModule rather than BaseCommand, matching RedoCommand.
  /// </summary>
  [ExportModuleType("UndoCommand", typeof (IBaseCommand)), ExportModuleType("UndoCommand", typeof (ISharedModule)), PartCreationPolicy(CreationPolicy.Shared)]
  public class UndoCommand : MainCommand
  {
    /// <summary>
    /// Fetched from the service locator during construction, so the customize context service must
    /// be registered before this command is created.
    /// </summary>
    private readonly ICustomizeContextService customizeContextService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>(null);

    public UndoCommand()
      : base(Key.Z, ModifierKeys.Control)
    {
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      this.customizeContextService.Undo();
    }

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.customizeContextService.CanUndo;
    }
  }
}

/*
 * Enables export only when the sorted selection has at least one item passing the shared filter.
 * Executing hands a snapshot of those items, the plugin and the chosen export method to the export
 * service, then raises Executed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;

using Solvanex.Export.Interfaces;
using Solvanex.UI.Commands;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Export
{
  [PartNotDiscoverable]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class ExportCommand : BaseCommand
  {
    #region Fields.

    private readonly IExportPlugin exportPlugin;
    private readonly IExportService exportService;
    private readonly ISortedItemsProvider sortedItemsProvider;

    #endregion

    #region Constructors.

    public ExportCommand(
      [NotNull] InputGestureCollection gestureCollection,
      [NotNull] IExportPlugin exportPlugin,
      [NotNull] IExportService exportService,
      [NotNull] ISortedItemsProvider sortedItemsProvider)
      : base(gestureCollection)
    {
      this.exportPlugin = exportPlugin;
      this.exportService = exportService;
      this.sortedItemsProvider = sortedItemsProvider;
    }

    #endregion

    #region Public Events.

    public event Action Executed;

    #endregion

    #region Protected Methods.

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Any stops enumerating at the first item that passes both filters.
      e.CanExecute = GetSortedItems().Any();
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // A null parameter falls back to Undefined, and a non-null one must be a boxed ExportMethod.
      ExportMethod exportMethod = (ExportMethod?)e.Parameter ?? ExportMethod.Undefined;
      // Materialized so the service gets a fixed list instead of a lazy query over the provider.
      IEnumerable<IDopItem> items = GetSortedItems().ToArray();
      this.exportService.StartExport(this.exportPlugin, items, exportMethod);
      this.RaiseExecuted();
    }

    #endregion

    #region Private Methods.

    private IEnumerable<IDopItem> GetSortedItems()
    {
      // Drops input items marked not to process and items that cannot be processed, keeping the
      // provider's order.
      return this.sortedItemsProvider
                 .GetSortedSelectedItems()
                 .Where(item => !(item is IDopInputItem inputItem && inputItem.ShouldProcess == ShouldProcess.No))
                 .Where(item => item.ProcessingStatus != BatchStatus.CannotProcess);
    }

    private void RaiseExecuted()
    {
      this.Executed?.Invoke();
    }

    #endregion
  }
}

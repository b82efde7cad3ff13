/*
 * Rotates film-strip items clockwise on Ctrl+R, either one clicked item or the whole selection,
 * and uses the injected selection manager both to decide whether it is enabled and to choose which
 * items to rotate.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI;
using PelveNex.Extensibility;
using System;
using System.Windows.Input;
using System.Linq;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
  [ExportModuleType("RotateRightCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class RotateRightCommand : ImageCommand
  {
    private readonly IDopSelectionManager selectionManager;
    [ImportingConstructor]
    public RotateRightCommand(IDopSelectionManager selectionManager)
      : base(Key.R, ModifierKeys.Control)
    {
      if (selectionManager == null)
        throw new ArgumentNullException("selectionManager");
      this.selectionManager = selectionManager;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      var dopItemViewModel = e.Parameter as DopItemViewModel;
      // A view model parameter whose item is not selected rotates only that item, with no
      // ProcessingStatus check; a selected item's view model, or any other parameter, rotates the
      // selection instead.
      if (dopItemViewModel != null &&
        !this.selectionManager.SelectedItems.Any((IDopItem item) => dopItemViewModel.DopItem == item))
      {
        dopItemViewModel.DopItem.Rotation =
          RotationHelper.Instance.RotateClockwise(dopItemViewModel.DopItem.Rotation);
      }
      else
      {
        // Selected items with ProcessingStatus 0 are skipped, and ToArray takes a snapshot of the
        // filtered selection before any Rotation is set.
        foreach (var list in
          this.selectionManager.SelectedItems.Where((IDopItem x) => x.ProcessingStatus != 0).ToArray())
          list.Rotation = RotationHelper.Instance.RotateClockwise(list.Rotation);
      }
    }

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // With no parameter the primary selected item is tested; any other parameter is cast
      // directly and throws unless it is a DopItemViewModel.
      IDopItem dopItem = e.Parameter == null ? this.selectionManager.PrimarySelectedItem : ((DopItemViewModel) e.Parameter).DopItem;
      e.CanExecute = dopItem != null && dopItem.ProcessingStatus != 0;
    }
  }
}

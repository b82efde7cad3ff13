/*
 * Opens the image property view through the injected property service on Ctrl+I, and is enabled
 * only while the selection holds exactly one item.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("ImagePropertiesCommand", typeof (BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class ImagePropertiesCommand : MainCommand
  {
    private readonly IDopSelectionManager selectionManager;
    private readonly IImagePropertyService imagePropertyService;

    [ImportingConstructor]
    public ImagePropertiesCommand(IDopSelectionManager selectionManager, IImagePropertyService imagePropertyService)
      : base(Key.I, ModifierKeys.Control)
    {
      // Both services are required, and a missing one fails composition with
      // ArgumentNullException.
      if (selectionManager == null)
        throw new ArgumentNullException("selectionManager");
      if (imagePropertyService == null)
        throw new ArgumentNullException("imagePropertyService");
      this.selectionManager = selectionManager;
      this.imagePropertyService = imagePropertyService;
    }

    protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
    {
      // Count enumerates the whole selection, so zero items and two or more items both disable the
      // command.
      e.CanExecute = this.selectionManager.SelectedItems.Count<IDopItem>() == 1;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // Execution reads neither the selection nor the parameter, so the single-item rule is
      // enforced only by CanExecute.
      this.imagePropertyService.Show(null);
    }
  }
}

/*
 * Toggles the film strip's docking through the injected visual controller, bound to both Ctrl+U
 * and Ctrl+Shift+F through the gesture-list base constructor.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("ToggleFilmStripDockingCommand", typeof(BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class ToggleFilmStripDockingCommand : MainCommand
  {
    private readonly IFilmStripVisualController filmStripVisualController;

    [ImportingConstructor]
    public ToggleFilmStripDockingCommand(IFilmStripVisualController filmStripVisualController)
      : base(new Tuple<Key, ModifierKeys>[2] {new Tuple<Key, ModifierKeys>(Key.U, ModifierKeys.Control),new Tuple<Key, ModifierKeys>(Key.F, ModifierKeys.Control | ModifierKeys.Shift)})
    {
      // A missing controller fails composition with ArgumentNullException rather than at the first
      // key press.
      if (filmStripVisualController == null)
        throw new ArgumentNullException("filmStripVisualController");
      this.filmStripVisualController = filmStripVisualController;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      // The docking state lives in the controller, and the command keeps none of its own.
      this.filmStripVisualController.ToggleDocking();
    }
  }
}

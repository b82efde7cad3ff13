/*
 * Toggles the current frame between the two preview modes held in previewModes on Ctrl+T or
 * Ctrl+Alt+B, moving one step through the list and wrapping at its end.
 */
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Viewing.Modes;
using LandeZa.OpticsPro.Modules;
using LandeZa.OpticsPro.UI.FineTune.StdModes;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using PelveNex.Extensibility;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
  [ExportModuleType("SingleDualViewCommand", typeof (BaseCommand)), PartCreationPolicy(CreationPolicy.Shared)]
  public class SingleDualViewCommand : MainCommand
  {
    private readonly ICurrentFrameController currentFrame;
    /// <summary>
    /// Order matters, because execution moves from each mode to the next one in this list.
    /// </summary>
    private readonly List<PreviewMode> previewModes = new List<PreviewMode>() {StandardModes.ModeAfter, StandardModes.ModeBeforeAfter};

    [ImportingConstructor]
    public SingleDualViewCommand(ICurrentFrameController currentFrame)
      : base(new Tuple<Key, ModifierKeys>[2]{new Tuple<Key, ModifierKeys>(Key.T, ModifierKeys.Control),new Tuple<Key, ModifierKeys>(Key.B, ModifierKeys.Alt | ModifierKeys.Control)})
    {
      if (currentFrame == null)
        throw new ArgumentNullException("currentFrame");
      this.currentFrame = currentFrame;
    }

    protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
    {
      PreviewMode currentMode = this.currentFrame.CurrentFrame.CurrentMode;
      // IndexOf returns -1 for a mode not in the list, so (-1 + 1) % 2 = 0 picks ModeAfter; from
      // ModeAfter (0) it picks 1, and from ModeBeforeAfter (1) it wraps back to 0.
      int index = (this.previewModes.IndexOf(currentMode) + 1) % this.previewModes.Count;
      PreviewMode previewMode = this.previewModes.ElementAt<PreviewMode>(index);
      this.currentFrame.CurrentFrame.ChangePreviewMode(previewMode);
    }
  }
}

/*
 * Moves a palette's docker one position down within its dock site. The docker is resolved as in
 * the bottom-dock command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solvanex.UI.Commands;
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    /// <summary>
    /// Class PaletteDownDockCommand.
    /// </summary>
    [ExportModuleType("PaletteDownDockCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteDownDockCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteDownDockCommand" /> class.
        /// </summary>
        public PaletteDownDockCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The docker comes from the palette's current DockSite, falling back to the parameter
            // when that is a Panel. If neither yields one, the command stops.
            Panel docker = null;
            Palette palette = e.Parameter as Palette;
            if (palette != null)
            {
                docker = palette.GetDocker(palette.DockSite);
            }
            if (docker == null)
            {
                docker = e.Parameter as Panel;
            }
            if (docker == null)
            {
                return;
            }

            // Only a FineTuneFrame source with a Palette parameter can reach the move, so a bare
            // Panel parameter is ignored here.
            FineTuneFrame frame = e.Source as FineTuneFrame;
            if (frame != null && palette != null)
            {
                var dockSite = frame.FindDockSite(palette.DockSite);
                if (dockSite != null)
                {
                    int nextIndex = dockSite.FindNextIndex(docker, false);
                    // -1 from FindNextIndex is treated as having nowhere to move, and the command
                    // returns without changing anything.
                    if (nextIndex == -1)
                    {
                        return;
                    }
                    dockSite.MoveDockerToIndex(docker, nextIndex);
                }
            }
        }
    }
}

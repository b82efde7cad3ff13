/*
 * Moves a palette's docker one step within its dock site, finding the docker and dock site the
 * same way as the top-dock command.
 */
using LandeZa.OpticsPro.UI.FineTune;
using LandeZa.OpticsPro.UI.FineTune.Palettes;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.PaletteCommands
{
    [ExportModuleType("PaletteUpDockCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteUpDockCommand : PaletteCommand
    {
        public PaletteUpDockCommand() { }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A Palette parameter supplies its docker through GetDocker; otherwise the parameter
            // is tried as a Panel, and when no docker is found the command ends.
            Panel docker = null;
            Palette palette = e.Parameter as Palette;
            if (palette != null)
                docker = palette.GetDocker(palette.DockSite);

            if (docker == null)
                docker = e.Parameter as Panel;

            if (docker == null)
                return;

            // Only a FineTuneFrame source combined with a Palette parameter can locate the dock
            // site, so a Panel-only parameter resolves a docker but never moves it.
            var sourceFineTuneFrame = e.Source as FineTuneFrame;
            if (sourceFineTuneFrame != null && palette != null)
            {
                var dockSite = sourceFineTuneFrame.FindDockSite(palette.DockSite);

                if (dockSite != null)
                {
                    // FindNextIndex is called with true, and a result of -1 means there is no
                    // target index, so nothing moves.
                    var newIndex = dockSite.FindNextIndex(docker, true);
                    if (newIndex == -1)
                        return;

                    dockSite.MoveDockerToIndex(docker, newIndex);
                }
            }
        }
    }
}

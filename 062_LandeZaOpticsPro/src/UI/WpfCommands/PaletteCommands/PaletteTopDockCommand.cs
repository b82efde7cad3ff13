/*
 * Moves a palette's docker to the top of its dock site inside the FineTuneFrame that raised the
 * command.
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
    [ExportModuleType("PaletteTopDockCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteTopDockCommand : PaletteCommand
    {
        public PaletteTopDockCommand() { }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The docker comes from a Palette parameter through GetDocker, or else from a
            // parameter that is itself a Panel; with neither, the command returns.
            Panel docker = null;
            Palette palette = e.Parameter as Palette;
            if (palette != null)
                docker = palette.GetDocker(palette.DockSite);

            if (docker == null)
                docker = e.Parameter as Panel;

            if (docker == null)
                return;

            // Moving needs both a FineTuneFrame as the event source and a Palette parameter,
            // because the dock site is looked up by the palette's DockSite, so a Panel-only
            // parameter never moves.
            var sourceFineTuneFrame = e.Source as FineTuneFrame;
            if (sourceFineTuneFrame != null && palette != null)
            {
                var dockSite = sourceFineTuneFrame.FindDockSite(palette.DockSite);
                if (dockSite != null)
                {
                    dockSite.MoveDockerToTop(docker);
                }
            }
        }
    }
}

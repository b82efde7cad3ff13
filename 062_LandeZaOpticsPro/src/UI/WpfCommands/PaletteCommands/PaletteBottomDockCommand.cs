/*
 * Moves a palette's docker panel to the bottom of its dock site inside the frame that raised the
 * command.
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
    /// Class PaletteBottomDockCommand.
    /// </summary>
    [ExportModuleType("PaletteBottomDockCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PaletteBottomDockCommand : PaletteCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaletteBottomDockCommand" /> class.
        /// </summary>
        public PaletteBottomDockCommand()
        {
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // The docker comes from the palette's current DockSite. If that gives none, the
            // parameter itself is used when it is a Panel.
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

            FineTuneFrame frame = e.Source as FineTuneFrame;
            // The move also needs a FineTuneFrame as the event source and a Palette parameter. A
            // bare Panel parameter gets past the earlier check but does nothing here, because
            // palette is null.
            if (frame != null && palette != null)
            {
                var dockSite = frame.FindDockSite(palette.DockSite);
                if (dockSite != null)
                {
                    dockSite.MoveDockerToBottom(docker);
                }
            }
        }
    }
}

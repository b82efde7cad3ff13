/*
 * Exports a shared command that forwards the Up arrow key to the film strip controller.
 * FilmStripKeyCommand does the work, so this type only fixes the key and receives the controller
 * through its importing constructor.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;


namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    [ExportModuleType("UpFilmStripKeyCommand",typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UpFilmStripKeyCommand : FilmStripKeyCommand
    {
        #region constructors

        [ImportingConstructor]
        public UpFilmStripKeyCommand(IFilmStripVisualController filmStripVisualController)
            : base(filmStripVisualController, Key.Up)
        {

        }

        #endregion
    }
}

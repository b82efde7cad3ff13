/*
 * Exports a shared command that forwards the Left arrow key to the film strip controller.
 * FilmStripKeyCommand does the work, so this type only fixes the key and receives the controller
 * through its importing constructor.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    [ExportModuleType("LeftFilmStripKeyCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LeftFilmStripKeyCommand : FilmStripKeyCommand
    {
        #region constructors


        [ImportingConstructor]
        public LeftFilmStripKeyCommand(IFilmStripVisualController filmStripVisualController)
            : base(filmStripVisualController, Key.Left)
        {

        }


        #endregion
    }
}

/*
 * Holds the shared logic for the arrow-key film strip commands. Each subclass passes a controller
 * and a key to the protected constructor, and executing the command hands that stored key to the
 * controller's HandleArrowKeyPress.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using System.Windows;

namespace LandeZa.OpticsPro.UI.Commands.NavigationCommands
{
    [ExportModuleType]
    public  abstract class FilmStripKeyCommand : Solvanex.UI.Commands.BaseCommand
    {
        private readonly IFilmStripVisualController filmStripVisualController;
        private readonly Key key;

        #region constructors


        protected FilmStripKeyCommand(IFilmStripVisualController filmStripVisualController, Key key)
        {
            // A null controller is rejected here, so ExecutedRoutedEvent can call it without a
            // check.
            if (filmStripVisualController == null)
                throw new ArgumentNullException("filmStripVisualController");

            this.filmStripVisualController = filmStripVisualController;
            this.key = key;
        }


        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            this.filmStripVisualController.HandleArrowKeyPress(key);
        }
    }
}

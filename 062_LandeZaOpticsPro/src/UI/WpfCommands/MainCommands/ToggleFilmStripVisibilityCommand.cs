/*
 * Ctrl+F9 flips the film strip. HideFilmStrip gets true while the strip is Visible, and false
 * while it is Hidden or Collapsed.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.UI.FilmStrip;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("ToggleFilmStripVisibilityCommand", typeof(BaseCommand))]
    public class ToggleFilmStripVisibilityCommand : MainCommand
    {
        #region Contructor

        public ToggleFilmStripVisibilityCommand() : base(Key.F9, ModifierKeys.Control) { }
        #endregion

        /// <summary>
        /// Reads dopFilmStrip directly off MainWindow.MainWin, so both the main window and its film
        /// strip must already exist.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            //Hide and show film strip
            MainWindow.MainWin.HideFilmStrip(MainWindow.MainWin.dopFilmStrip.Visibility == Visibility.Visible);
        }
    }
}

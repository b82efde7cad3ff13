/*
 * Toggles whether the film strip floats by flipping IsFloating on its view model. The view model
 * comes from the command parameter or, failing that, from the main window's film strip.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("FilmStripFloatCommand", typeof(BaseCommand))]
    public class FilmStripFloatCommand : MainCommand
    {
        #region Contructor

        /// <summary>
        /// Binds both Ctrl+U and Ctrl+Shift+F to this command.
        /// </summary>
        public FilmStripFloatCommand() : base(new[] { new Tuple<Key, ModifierKeys>(Key.U, ModifierKeys.Control),
            new Tuple<Key, ModifierKeys>(Key.F, ModifierKeys.Shift | ModifierKeys.Control)}) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var viewModel = e.Parameter as DopFilmStripViewModel;
            // With no view model in the parameter, it falls back to the film strip's DataContext,
            // but only when the event source is the main window. Any other source leaves viewModel
            // null and nothing toggles.
            if (viewModel == null && e.Source is MainWindow 
                && ((MainWindow)e.Source).dopFilmStrip != null && ((MainWindow)e.Source).dopFilmStrip.DataContext is DopFilmStripViewModel)
            {
                viewModel = ((MainWindow)e.Source).dopFilmStrip.DataContext as DopFilmStripViewModel;
            }

            if (viewModel != null)
            {
                viewModel.IsFloating = !viewModel.IsFloating;
            }

            // The event is marked handled even when nothing was toggled.
            e.Handled = true;
        }        
    }
}

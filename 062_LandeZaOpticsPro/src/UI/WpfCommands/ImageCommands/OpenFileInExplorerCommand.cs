/*
 * Opens Windows Explorer with a file highlighted. The path comes from a string parameter, a
 * film-strip item view model, or the primary selection's file source, checked in that order.
 * CanExecute enables the command for any parameter or for exactly one selected item.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;
using System.IO;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("OpenFileInExplorerCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenFileInExplorerCommand : ImageCommand
    {
        /// <summary>
        /// The selection manager is resolved once from the service locator when the class is first
        /// used and is shared by every instance.
        /// </summary>
        private static readonly IDopSelectionManager SelectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = e.Parameter != null || SelectionManager.SelectedItems.Count() == 1;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var parameter = e.Parameter as string;
            if (string.IsNullOrEmpty(parameter))
            {
                var filmStripItemViewModel = e.Parameter as DopItemViewModel;
                if (filmStripItemViewModel != null)
                {
                    // FullPath is treated as the folder and Name as the file, so "C:\Photos" and
                    // "a.jpg" give "C:\Photos\a.jpg".
                    parameter = System.IO.Path.Combine(filmStripItemViewModel.FullPath, filmStripItemViewModel.Name);
                }
                else
                {
                    var dopItem = SelectionManager.PrimarySelectedItem;
                    if (dopItem != null)
                    {
                        // Only a file-backed source supplies a path; for any other source, or no
                        // selection, the parameter stays empty and nothing is started.
                        if (dopItem.Source != null && dopItem.Source is IDopFileSource)
                        {
                            parameter = (dopItem.Source as IDopFileSource).FullPath;
                        }
                        
                    }
                }
            }

            if (!string.IsNullOrEmpty(parameter))
            {
                // The /select, switch with the quoted path opens the containing folder with the
                // file highlighted; the quotes keep paths with spaces or commas intact.
                ProcessHelper.Instance.TryStart("explorer.exe", string.Format("/select,\"{0}\"", parameter));
            }
        }
    }
}

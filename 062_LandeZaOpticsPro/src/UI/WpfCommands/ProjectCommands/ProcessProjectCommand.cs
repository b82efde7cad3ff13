/*
 * Starts batch processing of the selected items with every enabled output setting. The executed
 * handler checks that some setting is enabled, snapshots the selection and the enabled settings,
 * and has the processing checker validate the output path. It then adds that pair to a background
 * queue. ProcessQueue handles each queued pair: it starts the processing service, lets the checker
 * build the item list, queues those items and re-enables the settings the checker recorded for
 * restoring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.UI.FilmStrip;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.Threading;
using Solvanex.UI.Commands;
using PelveNex.UI;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Exported under the same name for both ProjectCommand and BaseCommand, so a lookup by either
    /// base type finds it.
    /// </summary>
    [ExportModuleType("ProcessProjectCommand", typeof(ProjectCommand))]
    [ExportModuleType("ProcessProjectCommand", typeof(BaseCommand))]
    public class ProcessProjectCommand : ProjectCommand
    {
        #region Private fields

        readonly IDopSelectionManager selectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();
        readonly IDopOutputSettingsManager settingsManager = Services.Helper.ServiceLocator().GetModule<IDopOutputSettingsManager>();
        /// <summary>
        /// The service and checker are static because ProcessQueue, the static callback given to
        /// the queue, can reach only static members.
        /// </summary>
        static readonly IProcessingService ProcessingService = Services.Helper.ServiceLocator().GetModule<IProcessingService>();
        static readonly IProcessingChecker ProcessingChecker = Services.Helper.ServiceLocator().GetModule<IProcessingChecker>();

        /// <summary>
        /// Each command instance owns its own queue. A work item pairs the items to process with
        /// the settings to apply.
        /// </summary>
        readonly BackgroundQueue<Tuple<IList<IDopItem>, IEnumerable<FileOutputSettings>>> processProjectQueue
            = new BackgroundQueue<Tuple<IList<IDopItem>, IEnumerable<FileOutputSettings>>>(ProcessQueue, new ThreadPoolThreadProvider(), 1);

        #endregion

        #region Constructor

        /// <summary>
        /// Binds Ctrl+Alt+P and Ctrl+K.
        /// </summary>
        public ProcessProjectCommand() : base(new[] { new Tuple<Key, ModifierKeys>( Key.P, ModifierKeys.Alt | ModifierKeys.Control ), 
            new Tuple<Key, ModifierKeys>( Key.K, ModifierKeys.Control ) }) { }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectionManager != null)
            {
                // An empty settings list, or one where every setting is disabled, shows the
                // no-output-format message and queues nothing. Three settings that are all
                // disabled stop here; three with one enabled continue with just that one.
                if ((settingsManager.ActiveOutputSettings.Count == 0) || settingsManager.ActiveOutputSettings.All(os => !os.Enabled))
                {
                    LandeZaMessageBox.Show(
                        MainWindow.MainWin,
                        Properties.Resources.ProcessTab_NoOutputFormat,
                        "Error",
                        LandeZaMessageBoxButton.Ok,
                        LandeZaMessageBoxImage.None,
                        LandeZaMessageBoxResult.None,
                        LandeZaMessageBoxResult.Cancel
                    );

                    return;
                }

                var settingsToRun = new FileOutputSettingsCollection(settingsManager.ActiveOutputSettings.Where(os => os.Enabled).ToList());
                // Copies the selection into a new list so the queued work keeps the items selected
                // at this moment.
                var selectedItems = new List<IDopItem>(selectionManager.SelectedItems);

                // Items and settings are validated together, and a failed check returns before
                // anything is queued.
                if (!ProcessingChecker.ValidateOutputPath(settingsToRun, selectedItems))
                {
                    return;
                }
                
                processProjectQueue.AddWorkItem(new Tuple<IList<IDopItem>, IEnumerable<FileOutputSettings>>(selectedItems, settingsToRun));
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            IEnumerable<IDopItem> selectedItems;
            // When the query comes from a list row whose DataContext is an item view model, only
            // that row's item is checked instead of the whole selection.
            if (e.OriginalSource is ListViewItem && ((ListViewItem)e.OriginalSource).DataContext is DopItemViewModel)
            {
                selectedItems = new List<IDopItem>(new[] { ((DopItemViewModel)((ListViewItem)e.OriginalSource).DataContext).DopItem });
            }
            else
            {
                selectedItems = selectionManager.SelectedItems;
            }

            // Needs at least one input item that is neither in Error nor marked NeverProcess; other
            // items (outputs) are never processed.
            e.CanExecute = selectedItems.Any( i => i.ProcessingStatus != BatchStatus.ProcessError && i is IDopInputItem && !(((IDopInputItem)i).ShouldProcess == ShouldProcess.No));
        }

        static void ProcessQueue( IWorkItem<Tuple<IList<IDopItem>, IEnumerable<FileOutputSettings>>> workItem )
        {
            // The service is started for every job, even one that ends up queuing no items.
            ProcessingService.Start();
            var settingsToRestore = new List<Guid>();
            // PrepareItemsList fills settingsToRestore with setting IDs while it builds the items.
            // A null result queues nothing, but the recorded settings are still re-enabled below.
            var itemsToQueue = ProcessingChecker.PrepareItemsList(workItem.Item.Item1, workItem.Item.Item2, settingsToRestore);
            if (itemsToQueue != null)
            {
                ProcessingService.AddItemsToQueue(itemsToQueue);
            }

            // Sets Enabled to true again on each run setting whose ID the checker recorded. All of
            // these were enabled when the job was queued.
            foreach (FileOutputSettings settings in workItem.Item.Item2.Where( os => settingsToRestore.Contains(os.ID)) )
            {
                settings.Enabled = true;
            }
        }
    }
}

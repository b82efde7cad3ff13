/*
 * Builds view models for the export plugins that an export service offers, sorted by each
 * descriptor's Order, and splits them into an embedded list and a list of the rest, plus one flat
 * list of their commands. Each public getter calls LoadExporters first. That method runs under a
 * lock and fills the collections only once, so whichever property is read first triggers the load.
 * An embedded command's Executed event sets LastUsedEmbeddedExport. Its setter raises a change
 * notification and writes the entry's Id to application settings, and at load time that saved Id
 * picks the starting entry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using LandeZa.OpticsPro.DopCommon.Extensions;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using PelveNex.ViewModel;
using Solvanex.Mvvm;
using Solvanex.Export;
using Solvanex.Export.Interfaces;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.Export
{
    /// <summary>
    /// Export commands view model.
    /// Imports and manages the set of export commands.
    /// </summary>
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ExportCommandsViewModel : ViewModelBase, IExportCommandsViewModel, IRoutedCommandProvider
    {
        readonly IExportService exportService;
        readonly ISortedItemsProvider sortedItemsProvider;
        /// <summary>
        /// Non-embedded exporter entries. Items are only ever added, during the single load.
        /// </summary>
        readonly ObservableCollection<ExportPluginViewModel> exportCommands = new ObservableCollection<ExportPluginViewModel>();
        /// <summary>
        /// Embedded exporter entries, in the same descriptor order as the full command list.
        /// </summary>
        readonly ObservableCollection<ExportPluginViewModel> embeddedExportCommands = new ObservableCollection<ExportPluginViewModel>();
        /// <summary>
        /// Backing field. LoadExporters assigns it directly, so the value restored at load neither
        /// raises a notification nor saves settings.
        /// </summary>
        ExportPluginViewModel lastUsedEmbeddedExport;
        /// <summary>
        /// Read and written only inside loaderLock. It becomes true only after every list is built.
        /// </summary>
        bool isLoaded;
        readonly object loaderLock = new object();
        /// <summary>
        /// Stays null until the first load, and then holds every command, embedded or not, in
        /// sorted order.
        /// </summary>
        List<IBaseCommand> commands;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCommandsViewModel" /> class.
        /// </summary>
        /// <param name="exportService">The export service.</param>
        /// <exception cref="System.ArgumentNullException">exportService</exception>
        [ImportingConstructor]
        public ExportCommandsViewModel(IExportService exportService, ISortedItemsProvider sortedItemsProvider)
        {
            if (exportService == null)
            {
                throw new ArgumentNullException("exportService");
            }

            if (sortedItemsProvider == null)
            {
                throw new ArgumentNullException("sortedItemsProvider");
            }

            this.exportService = exportService;
            this.sortedItemsProvider = sortedItemsProvider;
        }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        public ObservableCollection<ExportPluginViewModel> ExportCommands
        {
            get
            {
                LoadExporters();
                return exportCommands;
            }
        }

        /// <summary>
        /// Gets the embedded commands.
        /// </summary>
        public ObservableCollection<ExportPluginViewModel> EmbeddedExportCommands
        {
            get
            {
                LoadExporters();
                return embeddedExportCommands;
            }
        }

        /// <summary>
        /// Last used embedded export.
        /// </summary>
        public ExportPluginViewModel LastUsedEmbeddedExport
        {
            get
            {
                // Loading first means the value restored from settings is in place before the
                // first read.
                LoadExporters();
                return lastUsedEmbeddedExport;
            }
            set
            {
                // Only a different reference goes on to notify and save, so assigning the current
                // entry again writes nothing to settings.
                if (lastUsedEmbeddedExport != value)
                {
                    lastUsedEmbeddedExport = value;

                    RaisePropertyChanged(() => LastUsedEmbeddedExport);
                    SaveSettings();
                }
            }
        }

        /// <summary>  Returns the available commands </summary>
        public IEnumerable<IBaseCommand> Commands
        {
            get
            {
                LoadExporters();
                return commands;
            }
        }

        /// <summary>
        /// Runs once per instance. Later calls see isLoaded under the lock and return at once.
        /// Because a monitor lock can be re-entered by the same thread, nested getter calls on that
        /// thread do not deadlock.
        /// </summary>
        private void LoadExporters()
        {
            lock (loaderLock)
            {
                if (isLoaded)
                {
                    return;
                }

                commands = new List<IBaseCommand>();
                // OrderBy is a stable sort. With Orders 3, 1, 1, the two entries with Order 1 come
                // first, in the order the service listed them, followed by the entry with Order 3.
                foreach (var exporter in exportService.ExportPlugins.OrderBy(x => x.CommandDescriptor.Order))
                {
                    var viewModel = new ExportPluginViewModel
                    {
                        Id = exporter.CommandDescriptor.Id,
                        IconSource = exporter.CommandDescriptor.Icon,
                        IconStyle = exporter.CommandDescriptor.IconStyle,
                        Name = exporter.CommandDescriptor.Name,
                        ToolTip = exporter.CommandDescriptor.ToolTip,
                        GestureText = GetFirstKeyGesture(exporter.CommandDescriptor.Gestures),
                    };

                    // Create input gesture collection for this command (used for
                    // binding)
                    var gestures = new InputGestureCollection(exporter.CommandDescriptor.Gestures.ToArray());

                    // Only embedded commands subscribe to Executed. The handler captures the
                    // viewModel of its own iteration, so running that command makes exactly this
                    // entry the last used one.
                    if (exporter.CommandDescriptor.IsEmbedded)
                    {
                        var command = new ExportCommand( gestures, exporter, exportService, sortedItemsProvider);
                        command.Executed += () =>
                        {
                            LastUsedEmbeddedExport = viewModel;
                        };
                        viewModel.Command = command;

                        embeddedExportCommands.Add(viewModel);
                    }
                    else
                    {
                        viewModel.Command = new ExportCommand( gestures, exporter, exportService, sortedItemsProvider );
                        exportCommands.Add(viewModel);
                    }

                    // Both branches feed this list, so Commands keeps the full sorted order of
                    // embedded and non-embedded entries together.
                    commands.Add((IBaseCommand)viewModel.Command);
                }

                // An empty or null setting falls back to the first embedded entry, or null if
                // there is none. Otherwise the entry is found by Id. SingleOrDefault returns null
                // when no entry matches and throws when two entries share that Id.
                lastUsedEmbeddedExport = string.IsNullOrEmpty(Properties.Settings.Default.LastUsedEmbeddedExport)
                    ? embeddedExportCommands.FirstOrDefault()
                    : embeddedExportCommands.SingleOrDefault(x => x.Id == Properties.Settings.Default.LastUsedEmbeddedExport);

                isLoaded = true;
            }
        }

        /// <summary>
        /// Returns the display text of the first KeyGesture for the current culture and skips any
        /// other gesture kind. For [a mouse gesture, Ctrl+E] the result is the key text for Ctrl+E.
        /// A null sequence, or one with no key gesture, yields an empty string.
        /// </summary>
        private string GetFirstKeyGesture(IEnumerable<InputGesture> gestures)
        {
            var display = string.Empty;

            // Set the gesture's text
            if (gestures != null)
            {
                display = (gestures
                    .FirstOrDefault(g => g is KeyGesture) as KeyGesture)?
                    .GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
            }

            return display;
        }

        private void SaveSettings()
        {
            // Stores null when nothing is selected. On the next load, null reads as empty and
            // falls back to the first embedded entry.
            Properties.Settings.Default.LastUsedEmbeddedExport = lastUsedEmbeddedExport != null ? lastUsedEmbeddedExport.Id : null;
            Properties.Settings.Default.Save();
        }
    }
}

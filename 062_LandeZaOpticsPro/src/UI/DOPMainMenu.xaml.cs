/*
 * Code-behind for the main menu. Static fields give the XAML bindings the commands taken from the
 * service locator, and the FilmPack template and style properties give the menu its resources. At
 * construction the code builds the XAML tree, places one File-menu item per export command after
 * the ExportsCommands entry, and binds NavigationCommands.GoToPage to start a process. Each time
 * the File menu opens, the recent-imports submenu is rebuilt from the import plugin manager. A
 * click on a recent entry hands that entry's plugin and Uri back to the same manager.
 */
using System;
using System.Linq;
using Solvanex.Correction.Common;
using Solvanex.Export;
using Solvanex.Export.Interfaces;
using Solvanex.UI.Commands;
using Solvanex.UI.Converters;
using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Interfaces.Commands;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.UI.Preferences;
using PelveNex.Extensibility;
using PelveNex.Logger;

namespace LandeZa.OpticsPro.UI
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Interaction logic for DOPMainMenu.xaml
    /// </summary>
    public partial class DOPMainMenu
    {
        /// <summary>
        /// Resolved once per menu instance, when the field initializer runs before the constructor
        /// body. OnOpenFileMenu reads the history through this instance and OnRecentMenuItem sends
        /// the chosen entry back to it, so both handlers share one manager.
        /// </summary>
        private readonly IImportPluginsManager importPluginManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IImportPluginsManager>();
        /// <summary>
        /// One converter instance is reused for every recent-import header, rather than creating a
        /// new one on each rebuild.
        /// </summary>
        private readonly DisableAcceleratorKeyConverter acceleratorKeyConverter = new DisableAcceleratorKeyConverter();

        /// <summary>
        /// Templates and styles of the FilmPack menu entries (FilmPackMenuItemDataTemplateSelector,
        /// FilmPackMenuItemStyleSelector), looked up in the application resources under the member's
        /// name; where none is defined the selectors return null and WPF's default applies.
        /// </summary>
        public static System.Windows.DataTemplate UpgradeDataTemplate => System.Windows.Application.Current?.TryFindResource(nameof(UpgradeDataTemplate)) as System.Windows.DataTemplate;
        public static System.Windows.DataTemplate SwitchDemoDataTemplate => System.Windows.Application.Current?.TryFindResource(nameof(SwitchDemoDataTemplate)) as System.Windows.DataTemplate;
        public static System.Windows.DataTemplate LaunchDemoDataTemplate => System.Windows.Application.Current?.TryFindResource(nameof(LaunchDemoDataTemplate)) as System.Windows.DataTemplate;
        public static System.Windows.DataTemplate ActivateDataTemplate => System.Windows.Application.Current?.TryFindResource(nameof(ActivateDataTemplate)) as System.Windows.DataTemplate;
        public static System.Windows.Style UpgradeStyle => System.Windows.Application.Current?.TryFindResource(nameof(UpgradeStyle)) as System.Windows.Style;
        public static System.Windows.Style SwitchDemoStyle => System.Windows.Application.Current?.TryFindResource(nameof(SwitchDemoStyle)) as System.Windows.Style;
        public static System.Windows.Style LaunchDemoStyle => System.Windows.Application.Current?.TryFindResource(nameof(LaunchDemoStyle)) as System.Windows.Style;
        public static System.Windows.Style ActivateStyle => System.Windows.Application.Current?.TryFindResource(nameof(ActivateStyle)) as System.Windows.Style;
        /// <summary>
        /// Each command below is a static readonly field that is resolved once, when the type is
        /// first initialized. The lookup uses a string key, and the key need not match the field
        /// name: NewProjectCommand reads "CreateProjectCommand", RenameCommand reads
        /// "RenameFileCommand" and ToggleFullscreenViewerCommand reads
        /// "ToggleFullscreenViewerVisibilityCommand". A renamed registration therefore has to be
        /// changed here as well.
        /// </summary>
        public static readonly BaseCommand SelectAllItemsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("SelectAllCommand");

        public static readonly BaseCommand OpenInputImagesWithCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenInputImagesWithCommand");
        public static readonly BaseCommand OpenOutputImagesWithCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenOutputImagesWithCommand");
        public static readonly BaseCommand OpenFileInExplorerCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenFileInExplorerCommand");

        public static readonly BaseCommand EditPreferencesCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("EditPreferencesCommand");

        public static readonly BaseCommand OpenLocalHelpCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenLocalHelpCommand");
        public static readonly BaseCommand OpenOnlineHelpCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenOnlineHelpCommand");
        public static readonly BaseCommand ExportLinearCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ExportLinearCommand");
        public static readonly BaseCommand ExportRealisticCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ExportRealisticCommand");
        public static readonly BaseCommand AboutCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("AboutCommand");
        public static readonly BaseCommand OnlineSupportCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OnlineSupportCommand");
        public static readonly BaseCommand GoToLandeZaAcademyCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("GoToLandeZaAcademyCommand");
        public static readonly BaseCommand ShortcutsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShortcutsCommand");
        public static readonly BaseCommand OpenLandeZaLinkCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenLandeZaLinkCommand");
        public static readonly BaseCommand OpenFacebookLinkCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenFacebookLinkCommand");
        public static readonly BaseCommand OpenTwitterLinkCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpenTwitterLinkCommand");
        public static readonly BaseCommand GoToCafSuggestionCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("GoToCafSuggestionCommand");
        public static readonly BaseCommand GoToCafsRoadmapCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("GoToCafsRoadmapCommand");
        public static readonly BaseCommand ShowCafsAmbiguityWindowCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShowCafsAmbiguityWindowCommand");
        public static readonly BaseCommand ShowInstalledCafsWindowCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShowInstalledCafsWindowCommand");
        public static readonly BaseCommand ShowCafsToInstallWindowCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShowCafsToInstallWindowCommand");
        public static readonly BaseCommand ExportDataBaseCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ExportDataBaseCommand");
        public static readonly BaseCommand RestoreDataBaseCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RestoreDataBaseCommand");
        public static readonly BaseCommand ImportDataBaseCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImportDataBaseCommand");

        public static readonly BaseCommand CheckForUpdateCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CheckForUpdateCommand");
        public static readonly BaseCommand OpticsProActivationCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpticsProActivationCommand");
        public static readonly BaseCommand OpticsProUpgradeCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("OpticsProUpgradeCommand");
        public static readonly BaseCommand FilmPackActivationCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("FilmPackActivationCommand");
        public static readonly BaseCommand FilmPackLaunchDemoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("FilmPackLaunchDemoCommand");
        public static readonly BaseCommand FilmPackSwitchDemoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("FilmPackSwitchDemoCommand");
        public static readonly BaseCommand ViewPointActivationCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ViewPointActivationCommand");
        public static readonly BaseCommand ViewPointLaunchDemoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ViewPointLaunchDemoCommand");

        public static readonly BaseCommand ImportSidecarsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImportSidecarsCommand");
        public static readonly BaseCommand ExportSidecarsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ExportSidecarsCommand");

        public static readonly BaseCommand NewProjectCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CreateProjectCommand");
        public static readonly BaseCommand CreateFolderCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CreateFolderCommand");

        public static readonly BaseCommand ImagePropertiesCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImagePropertiesCommand");
        public static readonly BaseCommand CopySettingsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CopySettingsCommand");
        public static readonly BaseCommand PasteSettingsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("PasteSettingsCommand");
        /// <summary>
        /// The module is fetched as BaseCommand but stored in a RoutedCommand field. This compiles
        /// only because BaseCommand converts to RoutedCommand, and anything bound to this field
        /// sees only RoutedCommand members.
        /// </summary>
        public static readonly System.Windows.Input.RoutedCommand ResetSettingsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ResetSettingsCommand");

        public static readonly BaseCommand CreateVirtualCopyCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CreateVirtualCopyCommand");
        public static readonly BaseCommand RemoveImageCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RemoveImageCommand");
        public static readonly BaseCommand CreateProjectFromSelectionCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CreateProjectFromSelectionCommand");
        public static readonly BaseCommand AddSelectionToProjectCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("AddSelectionToProjectCommand");

        public static readonly BaseCommand ResetRotationCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ResetRotationCommand");
        public static readonly BaseCommand RotateLeftCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RotateLeftCommand");
        public static readonly BaseCommand RotateRightCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RotateRightCommand");
        public static readonly BaseCommand RevealFileCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RevealFileCommand");

        public static readonly BaseCommand ShouldProcessCommandYes = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShouldProcessCommandYes");
        public static readonly BaseCommand ShouldProcessCommandMaybe = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShouldProcessCommandMaybe");
        public static readonly BaseCommand ShouldProcessCommandNo = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ShouldProcessCommandNo");

        public static readonly BaseCommand ImageRating0Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating0Command");
        public static readonly BaseCommand ImageRating1Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating1Command");
        public static readonly BaseCommand ImageRating2Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating2Command");
        public static readonly BaseCommand ImageRating3Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating3Command");
        public static readonly BaseCommand ImageRating4Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating4Command");
        public static readonly BaseCommand ImageRating5Command = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImageRating5Command");

        /// <summary>
        /// Undo and Redo are resolved through the IBaseCommand interface rather than the
        /// BaseCommand class. Consumers of these two fields get only the interface's members.
        /// </summary>
        public static readonly IBaseCommand UndoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IBaseCommand>("UndoCommand");
        public static readonly IBaseCommand RedoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IBaseCommand>("RedoCommand");

        public static readonly BaseCommand CreatePresetFromCurrentSettingsCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("CreatePresetFromCurrentSettingsCommand");
        /// <summary>
        /// Like ResetSettingsCommand, this field and RenameCommand are typed as RoutedCommand even
        /// though the lookup asks for BaseCommand.
        /// </summary>
        public static readonly System.Windows.Input.RoutedCommand RefreshFilmStripCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RefreshFilmStripCommand");
        public static readonly System.Windows.Input.RoutedCommand RenameCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("RenameFileCommand");

        public static readonly BaseCommand FixImagePathCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("FixImagePathCommand");
        public static readonly BaseCommand ImportTabSelectCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ImportTabSelectCommand");
        public static readonly BaseCommand PreviewTabSelectCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("PreviewTabSelectCommand");

        public static readonly BaseCommand ToggleFineTuneInfoCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleFineTuneInfoCommand");
        public static readonly BaseCommand ToggleGridCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleGridCommand");
        public static readonly BaseCommand ToggleTreeSideVisibilityCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleTreeSideVisibilityCommand");
        public static readonly BaseCommand ToggleFilmStripVisibilityCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleFilmStripVisibilityCommand");
        public static readonly BaseCommand PaletteToggleAllCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("PaletteToggleAllCommand");
        public static readonly BaseCommand ToggleFullScreenModeCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleFullScreenModeCommand");
        public static readonly BaseCommand ToggleFullscreenViewerCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleFullscreenViewerVisibilityCommand");
        public static readonly BaseCommand ToggleLiveReviewCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleLiveReviewCommand");
        public static readonly BaseCommand ToggleFilmStripDockingCommand = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<BaseCommand>("ToggleFilmStripDockingCommand");

        /// <summary>
        /// All wiring happens once per instance, in a fixed order that later steps rely on.
        /// </summary>
        public DOPMainMenu()
        {
            // This must come first, because InsertExportPluginCommands looks up MenuFile and
            // ExportsCommands, and those named elements exist only after the XAML has been loaded.
            InitializeComponent();

            // Export entries are added once, at construction. Export commands registered later
            // will not appear in this menu instance.
            InsertExportPluginCommands();


            // Any menu item that uses GoToPage is handled here, with the target passed as the
            // command parameter. The parameter is cast directly to string, so a non-string
            // parameter throws InvalidCastException inside the handler.
            CommandBindings.Add(new System.Windows.Input.CommandBinding(System.Windows.Input.NavigationCommands.GoToPage, (s, e) =>
                {
                    ProcessHelper.Instance.TryStart((string)e.Parameter);
                }));
        }

        /// <summary>
        /// Builds the text on every get by filling MenuView_GotoTabFmt with the Import tab's name.
        /// The text therefore follows whatever resource culture is active at the time of reading.
        /// </summary>
        public static string ImportMenu
        {
            get { return string.Format(LandeZa.OpticsPro.Properties.Resources.MenuView_GotoTabFmt, LandeZa.OpticsPro.Properties.Resources.TabImport); }  
        }

        /// <summary>
        /// Same as ImportMenu, but the format is filled with the Preview tab's name.
        /// </summary>
        public static string PreviewMenu
        {
            get { return string.Format(LandeZa.OpticsPro.Properties.Resources.MenuView_GotoTabFmt, LandeZa.OpticsPro.Properties.Resources.TabPreview); }
        }

        /// <summary>
        /// Places the export commands in the File menu directly after the ExportsCommands item,
        /// keeping their enumeration order.
        /// </summary>
        private void InsertExportPluginCommands()
        {
            // The same view model supplies both command lists used below.
            var exportPlugins = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IExportCommandsViewModel>();
            // The embedded export commands come first and the other export commands follow. Concat
            // is lazy, so both sequences are read while the loop below runs.
            var exportCommands = exportPlugins.EmbeddedExportCommands.Concat(exportPlugins.ExportCommands);
            // The position of the marker item is taken once. If ExportsCommands is not among
            // MenuFile's items, IndexOf returns -1 and insertion starts at index 0, the top of the
            // menu.
            var separatorIndex = MenuFile.Items.IndexOf(ExportsCommands);
            foreach (var exportCommand in exportCommands)
            {
                // Each MenuItem shows the command's name and gesture text, and it invokes the
                // plugin's own command object.
                var item = new System.Windows.Controls.MenuItem
                {
                    Header = exportCommand.Name,
                    Command = exportCommand.Command,
                    CommandParameter = ExportMethod.MainMenu,
                    InputGestureText = exportCommand.GestureText
                };

                // The index is increased before each insert, so every new item lands just after
                // the previously inserted one. Example: with the marker at index 4, the first
                // export goes to 5, the second to 6 and the third to 7, and their order is
                // preserved.
                MenuFile.Items.Insert(separatorIndex = separatorIndex + 1, item);
            }

        }

        /// <summary>
        /// This method will update the list of recent imports before the submenu gets opened. This is to ensure it is
        /// always up to date.
        /// </summary>
        private void OnOpenFileMenu(object sender, System.Windows.RoutedEventArgs e)
        {
            // The submenu is emptied before it is rebuilt, so entries from the previous opening
            // never pile up.
            xRecents.Items.Clear();
            // ToArray reads the history once, so the loop below works on a fixed snapshot even if
            // the manager's history changes while the items are built.
            var itemSources = importPluginManager.GetHistory(5).ToArray();
            foreach (IImportHistoryItem importHistoryItem in itemSources)
            {
                var item = new System.Windows.Controls.MenuItem
                {
                    Header = acceleratorKeyConverter.Convert(importHistoryItem.DisplayName, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture),
                    Tag = importHistoryItem,
                    Icon = new System.Windows.Controls.Image{Source = importHistoryItem.Icon, Stretch = System.Windows.Media.Stretch.Uniform, Width = 16, Height = 16},
                };
                // Each rebuilt item gets its own subscription to the shared click handler. The
                // handler tells items apart only by their Tag.
                item.Click += OnRecentMenuItem;
                xRecents.Items.Add(item);
            }
        }

        /// <summary>
        /// Handles a click on a recent-import entry.
        /// </summary>
        private void OnRecentMenuItem(object sender, System.Windows.RoutedEventArgs e)
        {
            // The sender is cast directly to MenuItem, which holds for the items that
            // OnOpenFileMenu subscribes. The Tag is read with as, so a Tag that is not an
            // IImportHistoryItem gives null instead of throwing.
            var importHistoryItem = ((System.Windows.Controls.MenuItem)sender).Tag as IImportHistoryItem;
            // When the Tag holds no history entry, the click does nothing.
            if (importHistoryItem != null)
                importPluginManager.SetList(importHistoryItem.Plugin, importHistoryItem.Uri);
        }
    }
}

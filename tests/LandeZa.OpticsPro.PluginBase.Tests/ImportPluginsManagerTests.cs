using System;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Uri;
using ImportHistoryItem = LandeZa.OpticsPro.PluginBase.Import.ImportHistoryItem;
using Xunit;

namespace LandeZa.OpticsPro.PluginBase.Tests
{
    /// <summary>
    /// Job B5: the import plug-ins manager (055) is an IService of the service locator; at start it
    /// takes every import plug-in registered with the locator, in their order, restores them and
    /// follows the list each one selects.
    /// </summary>
    public class ImportPluginsManagerTests
    {
        [Fact]
        public void StartFindsThePlugInsInTheirOrderAndRestoresTheFirst()
        {
            var manager = Program.Locator.GetModule<IImportPluginsManager>();

            Assert.Equal(new[] { typeof(FoldersPlugin), typeof(ProjectsPlugin) }, manager.ImportPlugins.Select(p => p.GetType()).ToArray());
            // No plug-in of this run was the last one used, so the first one is reselected.
            Assert.Equal(new bool?[] { true, false }, manager.ImportPlugins.Cast<TestPlugin>().Select(p => p.RestoredAsSelected).ToArray());
            Assert.Same(manager, Program.Locator.GetModule<ImportPluginsManager>());
        }

        [Fact]
        public void ListChosenInAPlugInBecomesTheCurrentListAndClearsTheOthers()
        {
            var manager = Program.Locator.GetModule<IImportPluginsManager>();
            var folders = manager.ImportPlugins.OfType<FoldersPlugin>().Single();
            var projects = manager.ImportPlugins.OfType<ProjectsPlugin>().Single();
            var selection = Program.Locator.GetService<IDopSelectionManager>();

            projects.SelectList();

            Assert.Equal(projects.Name, manager.CurrentPluginName);
            Assert.True(folders.Cleared);
            Assert.False(projects.Cleared);
            Assert.Equal(1, ((TestSelectionManager)selection).CurrentListChanges);
        }

        [Fact]
        public void HistoryEntryReadsBackFromTheSettingsItIsSavedIn()
        {
            var plugin = new FoldersPlugin();
            var saved = new ImportHistoryItem(plugin, new DopUri("dopprojectlist", "localhost/Holiday 2024", new DopUriQuery("Id", "7")), "Holiday 2024", new DateTime(2024, 8, 1, 10, 30, 0, DateTimeKind.Utc));

            var read = ImportHistoryItem.FromSetting(plugin, saved.ToSetting());

            Assert.Equal(saved.Uri, read.Uri);
            Assert.Equal("7", read.Uri.GetQueryValue("Id"));
            Assert.Equal("Holiday 2024", read.DisplayName);
            Assert.Equal(saved.Timestamp, read.Timestamp);

            // A folder name may hold ';', and the whole name and the timestamp still read back.
            saved = new ImportHistoryItem(plugin, new DopUri("dopdirectorylist", "C:/Photos/Trip;Paris"), "Trip;Paris", saved.Timestamp);
            read = ImportHistoryItem.FromSetting(plugin, saved.ToSetting());
            Assert.Equal("Trip;Paris", read.DisplayName);
            Assert.Equal(saved.Timestamp, read.Timestamp);
        }
    }
}

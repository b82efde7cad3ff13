using System;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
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
    }
}

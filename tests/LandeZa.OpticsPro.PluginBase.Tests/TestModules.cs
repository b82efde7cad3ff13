/*
 * Supplies the modules that the import plug-ins manager needs and records what the manager does to
 * them. TestSelectionManager counts assignments to CurrentList; TestPlugin notes whether and how
 * it was restored and whether its selection was cleared, and SelectList raises PluginListChanged
 * as a plug-in does when its user picks a list. The two plug-in subclasses differ only in Order,
 * so the manager's ordering can be checked against their registration order. Program registers the
 * manager, the selection manager and both plug-ins, then initializes the locator on first access
 * to Locator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.PluginBase.Tests
{
    /// <summary>The program's selection (062 in the program): counts the current list changes.</summary>
    public class TestSelectionManager : IDopSelectionManager
    {
        /// <summary>
        /// Backing field so the setter can count every assignment.
        /// </summary>
        private IDopList currentList;
        /// <summary>
        /// Selection events discard handlers, so nothing is notified.
        /// </summary>
        public event CurrentListChangedHandler CurrentListChanged { add { } remove { } }
        public event PrimarySelectedItemChangedHandler PrimarySelectedItemChanged { add { } remove { } }
        public event SelectedItemsChangedHandler SelectedItemsChanged { add { } remove { } }
        public int CurrentListChanges { get; private set; }
        /// <summary>
        /// Counts each set, including null or a repeat of the same list, so the count equals the
        /// number of assignments.
        /// </summary>
        public IDopList CurrentList { get { return currentList; } set { currentList = value; CurrentListChanges++; } }
        public IDopItem PrimarySelectedItem { get; set; }
        /// <summary>
        /// Always empty; the Add and Remove methods change nothing and return false.
        /// </summary>
        public IEnumerable<IDopItem> SelectedItems { get { return new IDopItem[0]; } }
        public bool IsInTransaction { get { return false; } }
        public bool AddItemToSelection(IDopItem dopItem) { return false; }
        public bool AddItemsToSelection(IEnumerable<IDopItem> dopItems) { return false; }
        public void ClearSelectedItems() { }
        public bool RemoveItemFromSelection(IDopItem dopItem) { return false; }
        public bool RemoveItemsFromSelection(IEnumerable<IDopItem> dopItems) { return false; }
        public IDisposable BeginTransaction() { return null; }
        public void InitService() { }
        public bool CanCloseService() { return true; }
        public void CloseService() { }
    }

    /// <summary>An import plug-in that records what the manager asks of it; it has no list of its own.</summary>
    public abstract class TestPlugin : IImportPlugin
    {
        // Names no earlier run saved as the last plug-in used.
        private static readonly string Run = Guid.NewGuid().ToString("N");
        /// <summary>
        /// A real event, unlike the others, so the manager's subscription is kept and SelectList
        /// can reach it.
        /// </summary>
        public event PluginListChangedHandler PluginListChanged;
        public event Action<IImportPlugin> VisibilityChanged { add { } remove { } }
        /// <summary>
        /// Null until Restore is called, so "never restored" differs from "restored as not
        /// selected".
        /// </summary>
        public bool? RestoredAsSelected { get; private set; }
        public bool Cleared { get; private set; }
        public bool IsVisible { get { return true; } }
        public IEnumerable<IImportHistoryItem> History { get { return new IImportHistoryItem[0]; } }
        public ImageSource Icon { get { return null; } }
        /// <summary>
        /// Run is one static value for the whole process, shared by both subclasses, so names
        /// differ between plug-ins by type name and from any name saved by an earlier run.
        /// </summary>
        public string Name { get { return GetType().Name + Run; } }
        public abstract uint Order { get; }
        public IHeaderDescriptor HeaderDescriptor { get { return new HeaderDescriptor(GetType().Name); } }
        public Control View { get { return null; } }
        /// <summary>
        /// The source string is parsed straight into a DopUri.
        /// </summary>
        public IDopUri BuildUri(string source) { return new DopUri(source); }
        /// <summary>
        /// Building a list gives null for every URI.
        /// </summary>
        public IDopList BuildCurrentList() { return null; }
        public IDopList BuildListFromUri(IDopUri uri) { return null; }
        public void AddToHistory(IDopUri uri, string name) { }
        /// <summary>
        /// Set only by the manager; never reset.
        /// </summary>
        public void ClearSelection() { Cleared = true; }
        public void Restore(bool isSelectedPlugin) { RestoredAsSelected = isSelectedPlugin; }
        public bool BringSelectionIntoCenter() { return false; }
        public void Dispose() { }

        /// <summary>As a plug-in does when the user picks one of its lists.</summary>
        public void SelectList()
        {
            // Raises the event directly, so a subscriber must exist first or the call throws
            // NullReferenceException.
            PluginListChanged(this, new PluginListChangedEventArgs(this));
        }
    }

    public class ProjectsPlugin : TestPlugin
    {
        /// <summary>
        /// Order 20 against 10 below: the manager must list FoldersPlugin before ProjectsPlugin
        /// even though ProjectsPlugin is registered first.
        /// </summary>
        public override uint Order { get { return 20; } }
    }

    public class FoldersPlugin : TestPlugin
    {
        public override uint Order { get { return 10; } }
    }

    /// <summary>Starts the service locator once, as the program does, with the manager and the plug-ins.</summary>
    public static class Program
    {
        /// <summary>
        /// Runs the registration once per process; a failure is kept by Lazy and rethrown on each
        /// later read of Locator.
        /// </summary>
        private static readonly Lazy<IServiceLocator> locator = new Lazy<IServiceLocator>(() =>
        {
            // The manager is registered together with the modules it looks up at start.
            foreach (var type in new[] { typeof(ImportPluginsManager), typeof(TestSelectionManager), typeof(ProjectsPlugin), typeof(FoldersPlugin) })
            {
                // A refused type stops setup with its name before Initialize.
                if (!ServiceLocatorInitializer.Registry.RegisterType(type))
                {
                    throw new InvalidOperationException("Can't register " + type);
                }
            }

            // Initialize only after all four types are registered.
            ServiceLocatorInitializer.Initialize();
            return PelveNex.Extensibility.Services.Helper.ServiceLocator();
        });

        public static IServiceLocator Locator { get { return locator.Value; } }
    }
}

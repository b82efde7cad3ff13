using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.PluginBase.Import;

using PelveNex.Interfaces;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.Commands
{
    /// <summary>
    /// Base of the commands that make a project from dropped files (written: the first commit
    /// names it but doesn't hold it). Executed with an IDropCommandData, it brings the main window
    /// up, turns each dropped file into items through the item factory (as a drop on the film
    /// strip does) and hands them to CreateProject; a drop that gives no item makes no project.
    /// </summary>
    internal abstract class CreateProjectFromDataCommandBase : ImportPluginCommand
    {
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IDopItemFactory dopItemFactory;
        private readonly IMainWindowService mainWindowService;

        protected CreateProjectFromDataCommandBase(IDispatcherHelper dispatcherHelper, IDopItemFactory dopItemFactory, IMainWindowService mainWindowService)
        {
            if (dispatcherHelper == null)
                throw new ArgumentNullException("dispatcherHelper");
            if (dopItemFactory == null)
                throw new ArgumentNullException("dopItemFactory");
            if (mainWindowService == null)
                throw new ArgumentNullException("mainWindowService");

            this.dispatcherHelper = dispatcherHelper;
            this.dopItemFactory = dopItemFactory;
            this.mainWindowService = mainWindowService;
        }

        /// <summary>
        /// Makes the project (an empty name gives the default one) and adds the items; null when
        /// no project was made.
        /// </summary>
        internal abstract IEditableDopList CreateProject(string defaultName, IEnumerable<IDopItem> dopItemsToAdd);

        /// <summary>
        /// The project is made on the dispatcher thread, as its list is bound to the views.
        /// </summary>
        internal IEditableDopList CreateProjectFromFiles(IEnumerable<string> files)
        {
            var items = files.SelectMany(file => dopItemFactory.CreateDopItems(new DopUri("dopinputitem", file, new DopUriQuery("mode", "file")))).ToList();
            if (items.Count == 0)
            {
                return null;
            }

            IEditableDopList project = null;
            dispatcherHelper.DispatchSync(() => { project = CreateProject(string.Empty, items); });
            return project;
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            var dropData = e.Parameter as IDropCommandData;
            var files = dropData == null ? null : dropData.ToFiles();
            e.CanExecute = files != null && files.Any();
            e.Handled = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            var dropData = e.Parameter as IDropCommandData;
            var files = dropData == null ? null : dropData.ToFiles();
            if (files == null)
            {
                return;
            }

            mainWindowService.ActivateMainWindow();
            var fileList = files.ToArray();
            // A drop from another program reads its files away from the UI thread.
            if (dropData.UseBackgroundThread)
            {
                Task.Factory.StartNew(() => CreateProjectFromFiles(fileList));
            }
            else
            {
                CreateProjectFromFiles(fileList);
            }
            e.Handled = true;
        }
    }
}

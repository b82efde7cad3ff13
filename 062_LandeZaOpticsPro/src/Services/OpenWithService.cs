/*
 * Handles files passed on the command line, whether the application is already running or not.
 * When a first instance starts, any existing command-line files set DisableRestore on the import
 * plugins manager, and once the application has started they are opened through
 * ExternalDropOnProjectCommand. When another instance is already running, the files are sent to it
 * through IOpenWithRemote.OpenWithFiles instead. In the receiving instance, ApplicationStarted
 * creates the background queue and the server. Each received list is queued and then run through
 * ExternalDropCommand on the UI thread, so OpenWithFiles depends on ApplicationStarted having
 * created the queue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PluginBase.Import;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using System.ServiceModel;
using Solvanex.UI.Commands;
using System.Windows.Threading;
using Application = System.Windows.Application;

namespace LandeZa.OpticsPro.Services
{
    /// <summary>
    /// Service to open with DOP on another instance retarting the "cold" service in this instance
    /// </summary>
    [ServiceInitOrder(5)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    [DataContract]
    [ExportModuleType]
    internal class OpenWithService : RemoteServiceBase, IOpenWithRemote
    {
        #region Fields

        /// <summary>
        /// Filled by OpenWithFiles and drained by OpenWithCommandProcess on a thread-pool thread;
        /// it is created in ApplicationStarted.
        /// </summary>
        BackgroundQueue<IEnumerable<string>> AsyncOpenWithCommand;
        /// <summary>
        /// Resolved lazily the first time a queued list is processed, then reused for later lists.
        /// </summary>
        BaseCommand ExternalDropCommand;

        #endregion

        [ImportingConstructor]
        internal OpenWithService(IAppStartupService startupService)
            : base(startupService)
        {
        }

        #region IOpenWithRemote implementation

        public void OpenWithFiles(IEnumerable<string> files)
        {
            // An empty list returns without logging or queuing anything.
            if (files.Count() == 0)
                return;

            Log.Helper.WCF().Info("Received file list to open: {0}", string.Join(", ", files));

            // Queuing lets the remote call return at once; the files are opened later on the queue
            // thread and then the UI thread.
            AsyncOpenWithCommand.AddWorkItem(files);
        }

        #endregion

        #region Overrides Methods

        protected override void StartedFirstInstance()
        {
            ReleaseMutex();

            var files = GetFilesInCommandLine();
            // Set before the base startup continues, and only when the first instance was launched
            // with at least one existing file.
            if (files.Count() != 0)
                ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetService<ImportPluginsManager>().DisableRestore = true;

            base.StartedFirstInstance();
        }

        protected override void StartedWithOtherInstance()
        {
            ReleaseMutex();

            var files = GetFilesInCommandLine();
            if (files.Count() != 0)
            {
                // The files are forwarded to the running instance rather than opened here.
                SendCommand<IOpenWithRemote>(a => a.OpenWithFiles(files));
            }

            base.StartedWithOtherInstance();
        }

        protected override void ApplicationStarted()
        {
            // The queue is created before the server, so remote calls arriving through the server
            // always have a queue to add to.
            AsyncOpenWithCommand = new BackgroundQueue<IEnumerable<string>>(OpenWithCommandProcess, new ThreadPoolThreadProvider());
            CreateServer<OpenWithService, IOpenWithRemote>(this);

            var files = GetFilesInCommandLine();
            if (files.Count() != 0)
            {
                // A first instance opens its own files through ExternalDropOnProjectCommand, while
                // forwarded files go through ExternalDropCommand.
                CreateProjectFromCommandLine(files);
            }
        }

        #endregion

        #region Private Methods

        private static IEnumerable<string> GetFilesInCommandLine()
        {
            try
            {
                // Skip(1) drops the executable path, and only paths of existing files are kept:
                // for arguments [exe, "a.jpg", "-x"] where only a.jpg exists, the result is
                // ["a.jpg"].
                var files = Environment.GetCommandLineArgs().Skip(1).Where(f => File.Exists(f)).ToList();
                return files;
            }
            catch (Exception)
            {
                // Any failure while reading the arguments or probing files counts as "no files".
                return new List<string>();
            }
        }

        private void OpenWithCommandProcess(IWorkItem<IEnumerable<string>> item)
        {
            if (ExternalDropCommand == null)
            {
                ExternalDropCommand = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("ExternalDropCommand");
            }

            // The queue thread waits until the drop command has run on the UI thread, with the
            // main window as target.
            DispatcherHelper.Instance.DispatchSync(new Action(() => ExternalDropCommand.Execute(new DropCommandData(CreateDataObject(item.Item), useBackgroundThread: false), Application.Current.MainWindow)), DispatcherPriority.Normal);
        }

        private void CreateProjectFromCommandLine(IEnumerable<string> files)
        {
            var projectCommand = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<BaseCommand>("ExternalDropOnProjectCommand");
            projectCommand.Execute(new DropCommandData(CreateDataObject(files), useBackgroundThread: false), Application.Current.MainWindow);
        }

        private IDataObject CreateDataObject(IEnumerable<string> files)
        {
            // The paths are wrapped as a file-drop DataObject, so the drop commands receive them
            // as if they had been dragged onto the window.
            var fileList = new System.Collections.Specialized.StringCollection();
            fileList.AddRange(files.ToArray());
            var data = new DataObject();
            data.SetFileDropList(fileList);
            return data;
        }

        #endregion

    }
}

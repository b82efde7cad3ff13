/*
 * Runs copy, move, rename, delete and folder operations on file sources as asynchronous jobs. Each
 * public method wraps its sources in operation providers and operation groups, builds a
 * FileSystemProcessor from them, and passes the monitor returned by InitAsync to
 * RaiseNewEditingOperation. That helper announces the job through NewEditingOperation, saves the
 * database, raises EditingServiceStarted, hooks completion to raise EditingServiceFinished, and
 * only then starts the job. An exception while building a job makes the public method return null
 * instead of a monitor, and so does a null monitor from InitAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using LandeZa.OpticsPro.IO.Operations;
using LandeZa.OpticsPro.IO.Providers;
using LandeZa.OpticsPro.Proxies;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger;
using Solvanex.Analytics;
using LandeZa.OpticsPro.Database;
using PelveNex.SystemInfos;
using PelveNex.Logger.Extension;
using PelveNex.IO;
using PelveNex.Helpers;
using System.IO;
using PostSharp.Patterns.Contracts;
using System.ServiceModel;
using LandeZaActivation;

namespace LandeZa.OpticsPro.IO
{
    /// <summary>
    /// MEF exports this as an IService with a shared creation policy, so every importer receives
    /// one instance and the same events.
    /// </summary>
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EditingService : IEditingService
    {
        #region Fields

        /// <summary>
        /// This is passed to the move, rename and delete groups. The copy, create-folder and
        /// rename-folder groups do not receive it.
        /// </summary>
        private readonly IDopFileSourceHandler fileSourceHanlder;

        #endregion Fields


        [ImportingConstructor]
        public EditingService(IDopFileSourceHandler fileSourceHandler)
        {
            this.fileSourceHanlder = fileSourceHandler;
        }

        #region IEditingService Members

        /// <summary>
        /// Along with the monitor, handlers receive the processor, the operation type and the
        /// silent flag.
        /// </summary>
        public event NewEditingOperationHandler NewEditingOperation;
        /// <summary>
        /// This is raised once for each job that starts, and each such event is later matched by
        /// one EditingServiceFinished when that job's monitor reports completion.
        /// </summary>
        public event Action EditingServiceStarted;
        public event Action EditingServiceFinished;

        #region Public Methods

        public FileSystemProcessorAsyncData CopyItem(IDopFileSource image, string destinationFolder)
        {
            try
            {
                OpticsProCopyMoveOperationProvider provider = new OpticsProCopyMoveOperationProvider(image, destinationFolder);
                OperationGroupCopy group = new OperationGroupCopy(provider);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.CopyFile, processor);
            }
            catch (Exception)
            {
                // Any failure while building the job is swallowed, so callers must read null as
                // meaning nothing was started.
                return null;
            }
        }

        public FileSystemProcessorAsyncData CopyItems(IEnumerable<IDopFileSource> images, string destinationFolder)
        {
            try
            {
                // Distinct drops repeated sources by their own equality, so each image gets one
                // copy group. An empty sequence reaches FileSystemProcessor as an empty list.
                List<OperationGroupCopy> operationGroups = (from image in images.Distinct()
                                                            select new OpticsProCopyMoveOperationProvider(image, destinationFolder) into provider
                                                            select new OperationGroupCopy(provider)).ToList();
                FileSystemProcessor processor = new FileSystemProcessor(operationGroups);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.CopyFiles, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData DeleteSource(IDopFileSource image)
        {
            try
            {
                OpticsProDeleteOperationProvider provider = new OpticsProDeleteOperationProvider(image);
                OpticsProOperationGroupDelete group = new OpticsProOperationGroupDelete(image, provider, OperationGroupDelete.DeleteMode.DeleteFiles, fileSourceHanlder);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.DeleteFile, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData DeleteSources(IEnumerable<IDopFileSource> images)
        {
            try
            {
                // Unlike the copy and move batches, each delete group is built directly from the
                // image with a fresh provider per image; duplicates are removed first, as in the
                // other batches.
                List<OpticsProOperationGroupDelete> operationGroups = (from image in images.Distinct()
                                                                       select new OpticsProOperationGroupDelete(image,
                                                                            new OpticsProDeleteOperationProvider(image),
                                                                            OperationGroupDelete.DeleteMode.DeleteFiles,
                                                                            fileSourceHanlder)).ToList();
                FileSystemProcessor processor = new FileSystemProcessor(operationGroups);
             
                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.DeleteFiles, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData MoveItem(IDopFileSource image, string destinationFolder)
        {
            try
            {
                OpticsProCopyMoveOperationProvider provider = new OpticsProCopyMoveOperationProvider(image, destinationFolder);
                // Moves and renames share this group type and differ only in the provider, which
                // carries a destination folder here and a new name in RenameItem.
                OpticsProOperationGroupMove group = new OpticsProOperationGroupMove(provider, fileSourceHanlder);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.MoveFile, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData MoveItems(IEnumerable<IDopFileSource> images, string destinationFolder)
        {
            try
            {
                List<OpticsProOperationGroupMove> operationGroups =
                    (from image in images.Distinct()
                     select new OpticsProCopyMoveOperationProvider(image, destinationFolder) into provider
                     select new OpticsProOperationGroupMove(provider, fileSourceHanlder)).ToList();

                FileSystemProcessor processor = new FileSystemProcessor(operationGroups);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.MoveFiles, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData RenameItem(IDopFileSource image, string newName)
        {
            try
            {
                OpticsProRenameOperationProvider provider = new OpticsProRenameOperationProvider(image, newName);
                OpticsProOperationGroupMove group = new OpticsProOperationGroupMove(provider, fileSourceHanlder);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.RenameFile, processor);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FileSystemProcessorAsyncData CreateFolder(string baseFolderPath, string desiredNewFolderName)
        {
            try
            {
                OperationGroupCreateFolder group = new OperationGroupCreateFolder(baseFolderPath, desiredNewFolderName);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.CreateFolder, processor);
            }
            catch
            {
                // As in the other methods, a failure here returns null without logging.
                return null;
            }
        }

        [return: AfterEffectRefreshArguments(OnLevel.AfterInvocation, "Argument<folderPath>")]
        public FileSystemProcessorAsyncData RenameFolder([NotNull] string folderPath,[NotNull] string newFolderName, bool silent = false)
        {
            // This is computed outside the try block, so an exception from path handling reaches
            // the caller instead of becoming null. For example, folderPath C:\Photos\Old with
            // newFolderName New gives parentPath C:\Photos and newFullPath C:\Photos\New.
            string parentPath = Directory.GetParent(folderPath.RemoveTrailingSlashes()).FullName;
            string newFullPath = Path.Combine(parentPath, newFolderName);

            try
            {
                // Both paths get a trailing directory separator, for example C:\Photos\Old\ and
                // C:\Photos\New\.
                OpticsProOperationGroupRenameFolder group = new OpticsProOperationGroupRenameFolder(folderPath + Path.DirectorySeparatorChar, newFullPath + Path.DirectorySeparatorChar);
                FileSystemProcessor processor = new FileSystemProcessor(group);

                // Only this method forwards silent to subscribers; every other job is announced
                // with silent false.
                return RaiseNewEditingOperation(processor.InitAsync(), OperationType.RenameFolder, processor, silent);
            }
            catch (Exception exception)
            {
                // This is the only catch that logs, and the exception still becomes a null result.
                Log.Helper.Editing().Error(exception, "RenameFolder threw an exception");
                return null;
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Closing is always allowed, and InitService and CloseService do nothing because the
        /// service keeps no state beyond the handler reference.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        public void InitService()
        {
        }
        #endregion IEditingService Members

        #region Methods

        // Private Methods

        private FileSystemProcessorAsyncData RaiseNewEditingOperation(FileSystemProcessorAsyncData operationMonitor, OperationType operationType, FileSystemProcessor processor, bool silent = false)
        {
            // A null monitor from InitAsync skips every step, so no event fires and null is
            // returned.
            if (operationMonitor != null)
            {
                if (this.NewEditingOperation != null)
                {
                    // Subscribers get the monitor before StartAsync, so they can attach to its
                    // progress before any of it is reported.
                    this.NewEditingOperation(operationMonitor, processor, operationType, silent);
                }

                // Pending database changes are saved before the job is started.
                DOPDB.Instance.SaveChanges();

                OnEditingServiceChanged(this.EditingServiceStarted);
                // The handler is attached before StartAsync, so completion cannot be reported
                // before it is in place.
                operationMonitor.ProcessCompleted += OnEditingServiceFinished;

                //start the async operation
                operationMonitor.StartAsync();
            }

            return operationMonitor;
        }

        private void OnEditingServiceFinished(FileSystemProcessorAsyncData data)
        {
            // The handler detaches itself first, so each monitor raises EditingServiceFinished at
            // most once and stops referencing this service.
            data.ProcessCompleted -= OnEditingServiceFinished;

            OnEditingServiceChanged(this.EditingServiceFinished);
        }

        private void OnEditingServiceChanged(Action action)
        {
            // The null check covers an event with no subscribers.
            if (action != null)
            {
                action();
            }
        }

        #endregion Methods

        #region Delegates and Events

        public delegate void NewEditingOperationHandler(FileSystemProcessorAsyncData operationMonitor, FileSystemProcessor processor, OperationType type, bool silent = false);

        #endregion Delegates and Events
    }
}

/*
 * Moves files to a destination through the editing service and refreshes the current list once the
 * move finishes. Execution starts the move and subscribes OnProcessCompleted to the returned async
 * data. That handler unsubscribes itself, finds the selection manager's current list and runs its
 * RefreshItems through the dispatcher helper.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.IO;
using PelveNex.Extensibility.Attributes;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.IO;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.WpfCommands.IOCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("MoveFilesCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoveFilesCommand : IOCommand
    {
        #region Methods

        /// <summary>
        /// Always enabled; the command never reports itself as unavailable.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Follows the copy command's parameter contract: the parameter must implement
            // ICopyMoveFilesCommandParam, and a null Items list returns before any move starts.
            ICopyMoveFilesCommandParam param = (ICopyMoveFilesCommandParam)e.Parameter;
            IEnumerable<IDopFileSource> fileCollection = param.Items;
            if (fileCollection == null) return;
            EditingService editingService =
                (EditingService)ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IEditingService>();
            FileSystemProcessorAsyncData asyncData = editingService.MoveItems(
                fileCollection, param.DestinationPath);
            // The handler is static, so the subscription holds no reference to this command
            // instance.
            asyncData.ProcessCompleted += OnProcessCompleted;
        }

        private static void OnProcessCompleted(FileSystemProcessorAsyncData asyncData)
        {
            // Unsubscribing first removes the handler from the finished async data object, so it
            // runs once per move.
            asyncData.ProcessCompleted -= OnProcessCompleted;
            // A missing selection manager or current list skips the refresh without raising an
            // error.
            IDopSelectionManager selectionManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>();
            if (selectionManager == null) return;
            IDopList selectedDopList = selectionManager.CurrentList;
            if (selectedDopList == null) return;
            // RefreshItems goes through the dispatcher helper's DispatchSync instead of being
            // called directly, so it runs via the dispatcher and this handler waits for it.
            PelveNex.SingletonProviderBase<PelveNex.Helpers.DispatcherHelper, PelveNex.Interfaces.IDispatcherHelper>.Instance.DispatchSync(selectedDopList.RefreshItems);
        }

        #endregion
    }
}

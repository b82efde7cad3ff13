/*
 * Copies files to a destination through the editing service. The command is always enabled and
 * reads its sources and target from the command parameter, which must implement
 * ICopyMoveFilesCommandParam.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.IO;
using PelveNex.Extensibility.Attributes;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Input;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.UI.WpfCommands.IOCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("CopyFilesCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CopyFilesCommand : IOCommand
    {
        #region Methods

        /// <summary>
        /// CanExecute is set to true unconditionally, so the command is never disabled.
        /// </summary>
        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter of another type makes the cast throw, and a null Items list ends the
            // command before any copy starts.
            ICopyMoveFilesCommandParam param = (ICopyMoveFilesCommandParam)e.Parameter;
            IEnumerable<IDopFileSource> fileCollection = param.Items;
            if (fileCollection == null) return;

            // The located IEditingService is cast to the concrete EditingService to reach
            // CopyItems.
            EditingService editingService =
                (EditingService)ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IEditingService>();

            editingService.CopyItems(fileCollection, param.DestinationPath);
        }

        #endregion
    }
}

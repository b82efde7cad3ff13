/*
 * Shared command that jumps the selection to the first image, using the skip-unprocessable
 * navigation in NavigationCommandBase with Key.Home as its key.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType("FirstImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FirstImageCommand : NavigationCommandBase
    {
        /// <summary>
        /// Composition supplies both services; a single shared instance is created for the
        /// container.
        /// </summary>
        [ImportingConstructor]
        public FirstImageCommand(IDopSelectionManager selectionManager, INavigationService navigationService)
            : base(selectionManager, navigationService, NavigationDirection.First, Key.Home)
        { }
    }
}

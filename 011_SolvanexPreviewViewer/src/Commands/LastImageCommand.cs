/*
 * Shared command that jumps the selection to the last image through NavigationCommandBase,
 * skipping items that cannot be processed, with Key.End as its key.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType("LastImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LastImageCommand : NavigationCommandBase
    {
        /// <summary>
        /// Both services come from composition; only the direction and key differ from the other
        /// navigation commands.
        /// </summary>
        [ImportingConstructor]
        public LastImageCommand(IDopSelectionManager selectionManager, INavigationService navigationService)
            : base(selectionManager, navigationService, NavigationDirection.Last, Key.End)
        { }
    }
}

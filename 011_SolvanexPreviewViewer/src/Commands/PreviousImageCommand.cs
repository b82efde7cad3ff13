/*
 * Shared command that moves the selection back to the previous processable image through
 * NavigationCommandBase, passing Key.Left to the base command as its key.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType("PreviousImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PreviousImageCommand : NavigationCommandBase
    {
        /// <summary>
        /// Composition supplies both services; the base class stores them together with the
        /// Previous direction.
        /// </summary>
        [ImportingConstructor]
        public PreviousImageCommand(IDopSelectionManager selectionManager, INavigationService navigationService)
            : base(selectionManager, navigationService, NavigationDirection.Previous,Key.Left)
        { }
    }
}

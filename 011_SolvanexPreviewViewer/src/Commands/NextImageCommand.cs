/*
 * Shared command that moves the selection to the next processable image through
 * NavigationCommandBase, passing Key.Right to the base command as its key.
 */
using LandeZa.OpticsPro.Interfaces;
using Solvanex.UI.Commands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Solvanex.Preview.Viewer.Commands
{
    [ExportModuleType("NextImageCommand", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NextImageCommand : NavigationCommandBase
    {
        /// <summary>
        /// Composition supplies both services; the base class stores them together with the Next
        /// direction.
        /// </summary>
        [ImportingConstructor]
        public NextImageCommand(IDopSelectionManager selectionManager, INavigationService navigationService)
            : base(selectionManager, navigationService, NavigationDirection.Next, Key.Right)
        { }
    }
}

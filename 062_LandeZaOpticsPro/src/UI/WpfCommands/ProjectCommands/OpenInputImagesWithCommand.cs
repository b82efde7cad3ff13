/*
 * Opens the selected input items with an external editor given as the command parameter.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.UI.Commands;
using LandeZa.OpticsPro.Export;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.ProjectCommands
{
    /// <summary>
    /// Exported as a shared part, so one instance, and one selection manager reference, serves
    /// every binding.
    /// </summary>
    [ExportModuleType("OpenInputImagesWithCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenInputImagesWithCommand : ProjectCommand
    {
        private readonly IDopSelectionManager selectionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenInputImagesWithCommand" /> class.
        /// </summary>
        /// <param name="selectionManager">The selection manager.</param>
        [ImportingConstructor]
        public OpenInputImagesWithCommand(IDopSelectionManager selectionManager)
        {
            this.selectionManager = selectionManager;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not an ExternalEditor becomes null and is passed on as it is.
            var externalEditor = e.Parameter as ExternalEditor;

            var data = new OpenWithParameter(externalEditor, GetInputItems());
            Misc.OpenWithImages(data, true);
        }

        private IEnumerable<IDopItem> GetInputItems()
        {
            // OfType drops any selected item that is not an input item. ToList takes a snapshot of
            // the selection as it stands when the command runs.
            return selectionManager.SelectedItems.OfType<IDopInputItem>().ToList();
        }
    }
}

/*
 * Opens the output items of the selected input items with an external editor given as the command
 * parameter.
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
    [ExportModuleType("OpenOutputImagesWithCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenOutputImagesWithCommand : ProjectCommand
    {
        private readonly IDopSelectionManager selectionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenOutputImagesWithCommand" /> class.
        /// </summary>
        /// <param name="selectionManager">The selection manager.</param>
        [ImportingConstructor]
        public OpenOutputImagesWithCommand(IDopSelectionManager selectionManager)
        {
            this.selectionManager = selectionManager;
        }

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not an ExternalEditor becomes null and is handed to
            // OpenWithParameter unchanged.
            var externalEditor = e.Parameter as ExternalEditor;

            var data = new OpenWithParameter(externalEditor, GetOutputItems());
            Misc.OpenWithImages(data, true);
        }

        private IEnumerable<IDopItem> GetOutputItems()
        {
            // Flattens the outputs of each selected input item. For example, two inputs with 2 and
            // 3 outputs give 5 items. Selected items that are not inputs add nothing. ToList fixes
            // the result at execution time.
            return selectionManager.SelectedItems
                .OfType<IDopInputItem>()
                .SelectMany(dopInputItem => dopInputItem.OutputItems)
                .ToList();
        }
    }
}

/*
 * Applies a preset to the current adjustment context and then to each selected item's context. It
 * enables itself only while the selection holds a usable item. The preset arrives in the command
 * parameter, either wrapped in a PresetDataObject or directly as an IPreset.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.PresetManager;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.ImageCommands
{
    using Services = PelveNex.Extensibility.Services;
    [ExportModuleType("ApplyPresetFolderElementCommand", typeof(BaseCommand))]
    // PresetManager runs this command as "ApplyPresetCommand" (a PresetDataObject), the visual presets
    // with an IPreset.
    [ExportModuleType("ApplyPresetCommand", typeof(BaseCommand))]
    public class ApplyPresetFolderElementCommand : ImageCommand
    {
        #region Private fields

        /// <summary>
        /// Static, so it is resolved once when the type is initialized and shared by every
        /// instance's handlers.
        /// </summary>
        static readonly IDopSelectionManager SelectionManager = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

        #endregion

        #region Contructor

        public ApplyPresetFolderElementCommand()
        {
        }

        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Takes a preset (the visual presets send one) or a PresetDataObject (the preset
            // palette); does nothing for anything else.
            var presetDataObject = e.Parameter as PresetDataObject;
            var preset = presetDataObject != null ? presetDataObject.Preset : e.Parameter as IPreset;

            if (preset == null)
                return;

            ICustomizeContextService customizeManager = Services.Helper.ServiceLocator().GetModule<ICustomizeContextService>();
            // The one-argument call runs first, then the two-argument call runs for every context
            // returned for the selected items. With nothing selected, only the first call happens.
            customizeManager.ApplySettingsToContext(preset);
            //Apply preset to selected ImageAdjustmentContexts
            foreach (ICustomizeContext context in customizeManager.GetSelectedItemsContexts())
            {
                customizeManager.ApplySettingsToContext(context, preset);
            }
        }

        protected override void CanExecuteRoutedEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            // A null or empty selection leaves the command disabled. Otherwise one selected item
            // that is not in ProcessError is enough: three items with two in ProcessError still
            // enable it.
            if (SelectionManager.SelectedItems != null && SelectionManager.SelectedItems.Count() > 0)
            {
                canExecute = SelectionManager.SelectedItems.Any(selectedItem => selectedItem.ProcessingStatus != BatchStatus.ProcessError);
            }

            e.CanExecute = canExecute;
            // Marks the query handled so it stops routing here.
            e.Handled = true;
        }
    }
}

/*
 * Ctrl+F3 switches the main window to the Process tab, first trying to leave preset edit mode when
 * it is active.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.UI.Commands;

namespace LandeZa.OpticsPro.UI.WpfCommands.MainCommands
{
    [ExportModuleType("ProcessTabSelectCommand", typeof(BaseCommand))]
    public class ProcessTabSelectCommand : MainCommand
    {
        #region Contructor

        public ProcessTabSelectCommand() : base(Key.F3, ModifierKeys.Control) { }
        #endregion

        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // A null EditActivated counts as not editing and goes straight to the tab switch.
            if (PresetManager.PresetManager.SharedPresetManager.EditActivated.HasValue &&
                PresetManager.PresetManager.SharedPresetManager.EditActivated.Value)
            {
                PresetManager.PresetManager.SharedPresetManager.EditActivated = false;

                // Reads the property again after assigning false. If it still reads true, edit
                // mode stayed on, so the event is marked handled and the current tab stays
                // selected.
                if (PresetManager.PresetManager.SharedPresetManager.EditActivated.Value)
                {
                    e.Handled = true;
                    return;
                }
            }

            MainWindow.MainWin.SelectTab(ApplicationNavigationTab.Process);
        }
    }
}

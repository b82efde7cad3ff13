/*
 * Exports a ShouldProcessCommand whose target value is ShouldProcess.Maybe. It is bound to two
 * gestures, Ctrl+8 on the main keyboard row and Ctrl+NumPad8, so either key triggers the same
 * command.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Analytics;
using PelveNex.Extensibility.Attributes;
using LandeZa.OpticsPro.Properties;
using BaseCommand = Solvanex.UI.Commands.BaseCommand;

namespace LandeZa.OpticsPro.UI.Commands.ImageCommands
{    [ExportModuleType("ShouldProcessCommandMaybe", typeof(BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShouldProcessCommandMaybe : ShouldProcessCommand
    {
        /// <summary>
        /// MEF constructor. It passes the application's default Settings instance.
        /// </summary>
        [ImportingConstructor]
        public ShouldProcessCommandMaybe(IDopSelectionManager selectionManager, IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider)
            : this(selectionManager, processingFlagAnalyticsProvider, Settings.Default)
        {
        }

        /// <summary>
        /// Public overload that takes an explicit Settings. Both gestures and the Maybe value are
        /// handed to ShouldProcessCommand.
        /// </summary>
        public ShouldProcessCommandMaybe(IDopSelectionManager selectionManager, IProcessingFlagAnalyticsProvider processingFlagAnalyticsProvider,  
            Settings settings)
            : base(new[] {new Tuple<Key,ModifierKeys>(Key.D8, ModifierKeys.Control),new Tuple<Key, ModifierKeys>(Key.NumPad8, ModifierKeys.Control)}, selectionManager, processingFlagAnalyticsProvider, settings, ShouldProcess.Maybe)
        {
        }
    }
}

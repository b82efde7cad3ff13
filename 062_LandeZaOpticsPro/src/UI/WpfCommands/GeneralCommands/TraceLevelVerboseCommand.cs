using LandeZa.OpticsPro.UI.WpfCommands.ImageCommands;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Solvanex.UI.Commands;
namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    /// <summary>
    /// Registered as a shared part so every lookup of this command gets the same instance, which
    /// holds the Ctrl+Alt+F gesture.
    /// </summary>
    [ExportModuleType("TraceLevelVerboseCommand", typeof (BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TraceLevelVerboseCommand : GeneralCommand
    {
        public TraceLevelVerboseCommand()
            : base(Key.F, ModifierKeys.Alt | ModifierKeys.Control)
        {
        }
        /// <summary>
        /// Intentionally empty: the gesture stays reserved but executing it changes nothing.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
        }
    }
}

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
        /// Lowers every logging rule to Trace, as DopCor's --debug switch lowers them to Debug.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Without a log configuration beside the program there is no rule to lower.
            if (NLog.LogManager.Configuration == null)
                return;
            foreach (var rule in NLog.LogManager.Configuration.LoggingRules)
                rule.EnableLoggingForLevels(NLog.LogLevel.Trace, NLog.LogLevel.Fatal);
            NLog.LogManager.ReconfigExistingLoggers();
        }
    }
}

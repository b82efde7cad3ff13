using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("GoToCafSuggestionCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GoToCafSuggestionCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Opens the support site for module suggestions; the URL comes from resources.
            ProcessHelper.Instance.TryStart(Resources.SupportWebsiteURL);
        }
    }
}

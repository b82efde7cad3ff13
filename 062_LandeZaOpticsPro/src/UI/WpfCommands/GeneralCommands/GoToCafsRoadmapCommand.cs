using LandeZa.OpticsPro.DopCommon.Helpers;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility.Attributes;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands
{
    [ExportModuleType("GoToCafsRoadmapCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GoToCafsRoadmapCommand : GeneralCommand
    {
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // TryStart is used so a failure to open the browser does not escape the command.
            ProcessHelper.Instance.TryStart(Resources.RoadmapWebsiteURL);
        }
    }
}

using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;

using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Properties;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [ExportModuleType("GoToLandeZaAcademyCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GoToLandeZaAcademyCommand : OpenWebLinkCommand
    {
        /// <summary>
        /// Opens the training site URL from resources and records "LandeZa Academy link opened".
        /// All the behaviour lives in OpenWebLinkCommand.
        /// </summary>
        [ImportingConstructor]
        public GoToLandeZaAcademyCommand(IProcessHelper processHelper, IAnalyticsService analyticsService)
            : base(processHelper, analyticsService, Resources.LandeZaAcademyUrl, "LandeZa Academy link opened")
        {
        }
    }
}

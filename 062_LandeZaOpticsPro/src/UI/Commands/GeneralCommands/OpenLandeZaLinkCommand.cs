using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;

using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Properties;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [ExportModuleType("OpenLandeZaLinkCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenLandeZaLinkCommand : OpenWebLinkCommand
    {
        /// <summary>
        /// Shared MEF part, so one instance serves every menu entry bound to it. Opens the website
        /// URL from resources and records the "LandeZa link opened" event for usage statistics.
        /// </summary>
        [ImportingConstructor]
        public OpenLandeZaLinkCommand(IProcessHelper processHelper, IAnalyticsService analyticsService)
            : base(processHelper, analyticsService, Resources.MenuVisitWebsiteURL, "LandeZa link opened")
        {
        }
    }
}

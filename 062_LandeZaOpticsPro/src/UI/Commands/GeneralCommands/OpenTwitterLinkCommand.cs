/*
 * Menu command that opens the Twitter page URL from resources and records the "Twitter link
 * opened" analytics event. All of its behaviour comes from OpenWebLinkCommand.
 */
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;

using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Properties;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [ExportModuleType("OpenTwitterLinkCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenTwitterLinkCommand : OpenWebLinkCommand
    {
        /// <summary>
        /// The URL and the event name are fixed here, so every use opens the same link and logs the
        /// same event.
        /// </summary>
        [ImportingConstructor]
        public OpenTwitterLinkCommand(IProcessHelper processHelper, IAnalyticsService analyticsService)
            : base(processHelper, analyticsService, Resources.LandeZaOnTwitterURL, "Twitter link opened")
        {
        }
    }
}

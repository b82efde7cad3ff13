/*
 * Menu command that opens the online support URL from resources and records the "Online support
 * link opened" analytics event. All of its behaviour comes from OpenWebLinkCommand.
 */
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;

using Solvanex.Analytics.Interfaces;
using PelveNex.Extensibility.Attributes;

using LandeZa.OpticsPro.Properties;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [ExportModuleType("OnlineSupportCommand", typeof(Solvanex.UI.Commands.BaseCommand))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OnlineSupportCommand : OpenWebLinkCommand
    {
        /// <summary>
        /// The URL and the event name are fixed here, so every use opens the same link and logs the
        /// same event.
        /// </summary>
        [ImportingConstructor]
        public OnlineSupportCommand(IProcessHelper processHelper, IAnalyticsService analyticsService)
            : base(processHelper, analyticsService, Resources.MenuOnlineSupportURL, "Online support link opened")
        {
        }
    }
}

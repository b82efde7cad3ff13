/*
 * Base for commands that open a fixed web address. The URL and the analytics event name are set
 * once through the constructor. Executing the command starts the URL through the process helper
 * and then records the event.
 */
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces.Analytics;
using LandeZa.OpticsPro.Interfaces.Helpers;
using LandeZa.OpticsPro.UI.WpfCommands.GeneralCommands;
using Solvanex.Analytics.Interfaces;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace LandeZa.OpticsPro.UI.Commands.GeneralCommands
{    [PartNotDiscoverable]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenWebLinkCommand : GeneralCommand
    {
        readonly IProcessHelper processHelper;
        readonly IAnalyticsService analyticsService;
        readonly string url;
        readonly string analyticsEvent;

        /// <summary>
        /// Internal, and the class is PartNotDiscoverable, so MEF only creates the exported
        /// subclasses that pass in their own URL and event.
        /// </summary>
        internal OpenWebLinkCommand([NotNull] IProcessHelper processHelper, [NotNull] IAnalyticsService analyticsService, 
            [Required] string url, [Required] string analyticsEvent)
        {
            this.processHelper = processHelper;
            this.analyticsService = analyticsService;
            this.url = url;
            this.analyticsEvent = analyticsEvent;
        }

        /// <summary>
        /// There is no CanExecute override, so availability follows GeneralCommand. The event is
        /// tracked whatever TryStart returns.
        /// </summary>
        protected override void ExecutedRoutedEvent(object sender, ExecutedRoutedEventArgs e)
        {
            processHelper.TryStart(url, null);
            analyticsService.TrackEvent(analyticsEvent);
        }
    }
}

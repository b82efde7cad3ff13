namespace Solvanex.Analytics.Backends.Mixpanel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using Solvanex.Analytics.Backends.Logger;
    using Solvanex.Analytics.Interfaces;
    using Solvanex.Analytics.Log;
    using Solvanex.Analytics.Service;

    using LandeZa.OpticsPro.DopCommon.Extensions;
    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.Logger.Extension;

    using global::Mixpanel;

    /// <summary>
    /// Analytics backend that uses MIXPANEL.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsImplementation]
    public class MixpanelBackend : IAnalyticsBackend
    {
        /// <summary>
        /// The <see cref="IUserIdModule"/>.
        /// </summary>
        private readonly IUserIdModule userIdModule;

        /// <summary>
        /// The access token.
        /// </summary>
        private readonly string token;

        /// <summary>
        /// The mix panel client.
        /// </summary>
        private MixpanelClient client;

        /// <summary>
        /// Initializes a new instance of the <see cref="MixpanelBackend"/> class.
        /// </summary>
        /// <param name="userIdModule">The <see cref="IUserIdModule"/>.</param>
        [ImportingConstructor]
        public MixpanelBackend(IUserIdModule userIdModule)
        {
            if (userIdModule == null)
            {
                throw new ArgumentNullException("userIdModule");
            }

            // The token below is chosen once from the application-scoped UseMixPanelSandbox
            // setting, which defaults to False. It cannot change for the life of this shared
            // instance.
            this.userIdModule = userIdModule;

            // Used for database swap
            token = Properties.Settings.Default.UseMixPanelSandbox ? "MIXPANEL_SANDBOX_TOKEN" : "MIXPANEL_TOKEN";
        }

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            // The client is fetched on every Start and cleared by Stop. TrackValues relies on
            // Start having run, and AnalyticsService starts backends only with consent.
            this.client = MixpanelClient.GetCurrentClient();
            this.client.TrackUrl = Properties.Settings.Default.MixpanelTrackUrl;

            Log.Helper.Analytics().Info("Starting MIXPANEL analytics backend");
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            Log.Helper.Analytics().Info("Stopping MIXPANEL analytics backend");

            this.client = null;
        }

        /// <summary>
        /// Track value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="values">The values.</param>
        /// <param name="context">The context.</param>
        public void TrackValues(string key, IDictionary<string, object> values, ITrackingContext context)
        {
            // The properties carry the token, the user id as the distinct id, and the context time
            // rather than the send time.
            var properties = this.GetNewTrackingEventProperties(context);
            
            // Caller values are added on top of the base properties.
            properties.All.AddRange(values);
            
            this.client.Track(new TrackingEvent(key, properties));
        }

        /// <summary>
        /// Track exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="context">The context.</param>
        public void TrackException(Exception exception, ITrackingContext context)
        {
        }

        /// <summary>
        /// Track duration.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="context">The context.</param>
        /// <returns>The analytics stopwatch.</returns>
        public IAnalyticsStopWatch TrackDuration(string key, ITrackingContext context)
        {
            // Durations are not sent to Mixpanel. They are written to the "Analytics" logger, as
            // LoggerBackend does.
            return new LoggerAnalyticsStopWatch(key, Analytics.Log.AnalyticsLogExtension.Analytics(PelveNex.Logger.Extension.Log.Helper), context);
        }

        /// <summary>
        /// Gets a new <see cref="TrackingEventProperties" />.
        /// </summary>
        /// <returns>A new <see cref="TrackingEventProperties" />.</returns>
        private TrackingEventProperties GetNewTrackingEventProperties(ITrackingContext context)
        {
            // The UTC EventDateTime is converted to Mixpanel epoch time.
            return new TrackingEventProperties(this.token)
            {
                DistinctId = this.userIdModule.UserId.ToString(),
                Time = MixpanelClient.ToEpochTime(context.EventDateTime)
            };
        }
    }
}

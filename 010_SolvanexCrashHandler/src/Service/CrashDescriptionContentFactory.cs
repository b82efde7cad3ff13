/*
 * Supplies the crash-description part of a crash report. This shared factory gets three services
 * through constructor import and, on each CreateReport call, passes them with the crash info to a
 * new CrashDescription.
 */
namespace Solvanex.CrashHandler.Service
{
    using System;
    using System.ComponentModel.Composition;

    using Solvanex.CrashHandler.Interfaces;
    using Solvanex.CrashHandler.Report;

    using PelveNex.Logger.Extension;

    using LandeZa.OpticsPro.Activation.Interfaces;
    using LandeZa.OpticsPro.Interfaces;

    /// <summary>
    /// Define CrashDescription report
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CrashDescriptionContentFactory : ICrashReportContentFactory
    {
        private readonly IOpticsProFeature opticsProFeature;

        private readonly IActivationService activationService;

        private readonly IUserIdModule userIdModule;

        [ImportingConstructor]
        public CrashDescriptionContentFactory(
            IOpticsProFeature opticsProFeature,
            IActivationService activationService,
            IUserIdModule userIdModule)
        {
            // These checks make sure every CrashDescription gets non-null services, while info
            // itself is passed on unchecked.
            if (opticsProFeature == null)
            {
                throw new ArgumentNullException("opticsProFeature");
            }

            if (activationService == null)
            {
                throw new ArgumentNullException("activationService");
            }

            if (userIdModule == null)
            {
                throw new ArgumentNullException("userIdModule");
            }

            this.opticsProFeature = opticsProFeature;
            this.activationService = activationService;
            this.userIdModule = userIdModule;
        }

        /// <summary>
        /// Virtual so that a subclass can supply other content. It builds a new object on each call
        /// after logging at debug level.
        /// </summary>
        public virtual IZippable CreateReport(ICrashInfo info)
        {
            Log.Helper.CrashHandler().Debug("Generating CrashDescription report");

            return new CrashDescription(
                info,
                this.opticsProFeature,
                this.activationService,
                this.userIdModule);
        }
    }
}

/*
 * Upgrades the Lightroom plugin when the application-update event hub raises an update. The
 * installer is injected through the MEF constructor and stored once, and each update logs a
 * message and then delegates to it.
 */
using LandeZa.OpticsPro.Export.Lightroom.Interfaces;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using Solvanex.ApplicationUpdate;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace Solvanex.ApplicationUpdate.LightroomPlugin
{
    /// <summary>
    /// With the shared policy, the container hands out a single instance of this handler.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LightroomPluginUpdateHandler : AppSetupEventHub
    {
        #region Fields

        private readonly ILightroomPluginInstaller lightroomPluginInstaller;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public LightroomPluginUpdateHandler([NotNull] ILightroomPluginInstaller lightroomPluginInstaller)
        {
            this.lightroomPluginInstaller = lightroomPluginInstaller;
        }

        #endregion

        #region Other Members

        protected ILogger Logger
        {
            get
            {
                // The logger is looked up on every access rather than cached in a field.
                return Log.Helper.ApplicationUpdate();
            }
        }

        /// <summary>
        /// The version argument is never read, so every update runs the same upgrade check.
        /// </summary>
        public override void OnAppUpdate(System.Version version)
        {
            Logger.Debug("LightroomPluginUpdateHandler: Upgrade Lightroom plugin");

            lightroomPluginInstaller.UpgradeIfNeeded(true);
        }

        #endregion
    }
}

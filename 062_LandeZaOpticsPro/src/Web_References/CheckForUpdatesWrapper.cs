/*
 * Asks the update web service whether a newer version of a product exists, with the platform fixed
 * as Win. It returns the service's result code along with the new version and download link.
 */
namespace LandeZa.OpticsPro.Web_References {
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.UI;
    using LandeZa.OpticsPro.WSCheckForUpdates;
    using PelveNex.Extensibility;
    using PostSharp.Patterns.Contracts;
    using PostSharp.Patterns.Model;
    using System.ComponentModel.Composition;

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class CheckForUpdatesWrapper : ICheckForUpdates
    {
        public CheckForUpdateResult FindUpdate(string product, string version,
            out string newVersion, out string downloadUrl)
        {
            // A new service proxy is created for each call.
            var wrapper = new CheckForUpdates();
            string message;
            UpdateType updateType;
            var error = wrapper.FindUpdate(product, "Win", version,
                out newVersion, out downloadUrl, out message, out updateType);
            // The error value is cast directly, so its values must line up with
            // CheckForUpdateResult. The message and the update type are discarded.
            return (CheckForUpdateResult)error;
        }
    }
}

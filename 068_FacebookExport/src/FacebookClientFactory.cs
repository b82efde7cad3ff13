/*
 * Shared factory that receives one network connection helper at composition and hands that same
 * helper to every client it creates.
 */
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Common.Interfaces.Upload;
using FacebookExport.Interfaces;
using FacebookExport.Upload;
using PostSharp.Patterns.Contracts;
using System.ComponentModel.Composition;

namespace FacebookExport
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FacebookClientFactory : IPhotoUploadClientFactory<IFacebookClient>, ISharedModule
    {
        private readonly INetworkConnectionHelper networkConnectionHelper;

        [ImportingConstructor]
        public FacebookClientFactory([NotNull] INetworkConnectionHelper networkConnectionHelper)
        {
            this.networkConnectionHelper = networkConnectionHelper;
        }

        /// <summary>
        /// Every call returns a new client, and the only thing the clients share is the injected
        /// helper.
        /// </summary>
        public IFacebookClient Create()
        {
            return new FacebookClient(this.networkConnectionHelper);
        }
    }
}

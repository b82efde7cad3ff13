/*
 * Exported to the extensibility framework as a shared part, so the container keeps one factory,
 * and each Create call returns a new FlickrClient that uses the imported network connection
 * helper.
 */
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Common.Interfaces.Upload;
using FlickrExport.Interfaces;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.Interfaces.Helpers;

namespace FlickrExport
{
	[ExportModuleType]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class FlickrClientFactory : IPhotoUploadClientFactory<IFlickrClient>, ISharedModule
	{
		private readonly INetworkConnectionHelper networkConnectionHelper;

		/// <summary>
		/// The container supplies the helper, which every client built here then uses.
		/// </summary>
		[ImportingConstructor]
		public FlickrClientFactory([NotNull] INetworkConnectionHelper networkConnectionHelper)
		{
			this.networkConnectionHelper = networkConnectionHelper;
		}

		/// <inheritdoc />
		public IFlickrClient Create()
		{
			return new FlickrClient(this.networkConnectionHelper);
		}
	}
}

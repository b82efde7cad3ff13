/*
 * Shared service that hands out previews for items and takes them back, guarding one PreviewsStore
 * with a single lock. InitService must run before GetPreview, which throws until then, while
 * ReleasePreview silently returns. CloseService clears the flag, cancels pending preview work,
 * then disposes the store and the image cache.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Preview.QuickPreview;
using PelveNex.CorrectionEngine.Image;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Preview
{
	[ServiceInitOrder(50)]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class PreviewService : IPreviewService
	{
		#region Attributes

		/// <summary>
		/// Lazy, so the factory is only created by the first GetPreview call that reaches the
		/// store.
		/// </summary>
		private readonly Lazy<QuickPreviewFactory> quickPreviewFactory;

		private bool isInitialized;

		private readonly PreviewsStore previewsStore = new PreviewsStore();
		private readonly object syncLock = new object();

		#endregion

		#region Constructor

		[ImportingConstructor]
		public PreviewService([NotNull] Lazy<QuickPreviewFactory> quickPreviewFactory)
		{
			if (quickPreviewFactory == null)
			{
				throw new ArgumentNullException("quickPreviewFactory");
			}

			this.quickPreviewFactory = quickPreviewFactory;
		}

		#endregion

		#region Functions

		public IPreview GetPreview(LandeZa.OpticsPro.Interfaces.IDopItem item, PreviewPriority previewPriority)
		{
			if(!isInitialized)
				throw new ApplicationException("Service is not initialized");

			if(item == null)
				throw new ArgumentNullException("item");

			// Values cast from integers outside the enum are rejected here because the store's
			// dictionary only has keys for defined priorities.
			if(!Enum.IsDefined(typeof(PreviewPriority), previewPriority))
			{
				throw new ArgumentException("Invalid preview type");
			}

			lock (syncLock)
			{
				return previewsStore.GetPreview(previewPriority, item, quickPreviewFactory.Value);
			}
		}

		public void ReleasePreview(IPreview preview)
		{
			if (!isInitialized)
			{
				return;
			}

			if (preview == null)
			{
				throw new ArgumentNullException("preview");
			}

			lock(syncLock)
			{
				previewsStore.ReleasePreview(preview);
			}
		}

		public void InitService()
		{
			isInitialized = true;
		}

		public bool CanCloseService()
		{
			return true;
		}

		public void CloseService()
		{
			// Clearing the flag first makes later GetPreview calls throw and ReleasePreview calls
			// return before touching the disposed store.
			isInitialized = false;

			Preview.CancelAll();

			// Erase previews and images cache
			lock(syncLock)
			{
				previewsStore.Dispose();
				
				ImageIO.Instance.DisposeImagesCache();
			}
		}
		#endregion
	}
}

/*
 * Connects a corrected image to one render target. It follows the provider's current image,
 * registers the target request with it, and asks it to re-render when the viewport transform,
 * image rotation, settings or initialization change. Each trigger goes through the private
 * RequestUpdate, which calls the virtual overload that derived classes can filter and then
 * announces ImageChanging. Results come back through RaiseImageChanged, which tags them with this
 * controller's ImageKind. One lock guards the current image across these event paths.
 */
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Processing;
using Solvanex.Viewer.Interfaces.Viewport;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PostSharp.Patterns.Contracts;
using System;
using System.Windows;
using ImageChangedHandler = Solvanex.Preview.Interfaces.Scheduler.ImageChangedHandler;
using ProcessingPriority = Solvanex.Preview.Interfaces.Scheduler.ProcessingPriority;

namespace Solvanex.Viewer.Processing
{
	public class ProcessingController : IProcessingController
	{
		private readonly IViewportTransformationController viewportTransformationController;
		private readonly ICorrectedImageProvider correctedImageProvider;
		/// <summary>
		/// Guards correctedImage. Monitor locks are reentrant, so the private RequestUpdate can
		/// hold it while the virtual overload takes it again.
		/// </summary>
		private readonly object locker;

		protected readonly ITargetRequest targetRequest;
		private ICorrectedImage correctedImage;

		public ProcessingController([NotNull] IViewportTransformationController viewportTransformationController,
									[NotNull] ICorrectedImageProvider correctedImageProvider,
									[NotNull] ITargetRequest targetRequest)
		{
			locker = new object();

			this.viewportTransformationController = viewportTransformationController;
			this.correctedImageProvider = correctedImageProvider;
			this.targetRequest = targetRequest;

			RegisterEvents();
		}

		public void Dispose()
		{
			UnregisterEvents();
		}

		public event ProcessedImageChangingHandler ImageChanging;
		public event ProcessedImageChangedHandler ImageChanged;

		/// <summary>
		/// Passes the target and priority to the current image, together with the handler to call
		/// when processed output is ready. Does nothing while no image is set.
		/// </summary>
		protected virtual void RequestUpdate(ProcessingPriority priority, ImageChangedHandler imageChangedHandler)
		{
			lock (locker)
			{
				if (correctedImage != null)
				{
					correctedImage.RequestUpdate(targetRequest, priority, imageChangedHandler);
				}
			}
		}

		/// <summary>
		/// The swap runs under the lock in a fixed order: the old image loses the target and these
		/// handlers before the new one receives them. ImageChanged is then raised outside the lock
		/// with empty args.
		/// </summary>
		protected virtual void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
		{
			lock (locker)
			{
				if (correctedImage != null)
				{
					correctedImage.RemoveTarget(targetRequest);
				}

				UnregisterCorrectedImageEvents(correctedImage);
				correctedImage = e.NewValue;

				if (correctedImage != null)
				{
					correctedImage.AddTarget(targetRequest);
				}

				RegisterCorrectedImageEvents(correctedImage);
			}

			RaiseImageChanged(ImageChangedEventArgs.Empty, null);
		}

		protected virtual void OnImageSettingsChanged(EventArgs<ICorrectionSettings> args)
		{
			RequestUpdate();
		}

		protected virtual ImageKind ImageKind { get { return ImageKind.Final; } }

		private void RegisterEvents()
		{
			correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
			viewportTransformationController.TransformChanged += OnTransformChanged;
		}

		private void UnregisterEvents()
		{
			correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
			viewportTransformationController.TransformChanged -= OnTransformChanged;
		}

		private void RegisterCorrectedImageEvents(ICorrectedImage image)
		{
			if (image == null)
			{
				return;
			}

			image.RotationChanged += OnImageRotationChanged;
			image.SettingsChanged += OnImageSettingsChanged;
			image.Initialized += OnCorrectedImageInitialized;
		}

		private void UnregisterCorrectedImageEvents(ICorrectedImage image)
		{
			if (image == null)
			{
				return;
			}

			image.RotationChanged -= OnImageRotationChanged;
			image.SettingsChanged -= OnImageSettingsChanged;
			image.Initialized -= OnCorrectedImageInitialized;
		}

		private ProcessingPriority ComputeProcessingPriority()
		{
			return ProcessingPriority.High;
		}

		private void OnCorrectedImageInitialized(Size outputSize)
		{
			RequestUpdate();
		}

		private void OnTransformChanged()
		{
			RequestUpdate();
		}

		private void OnImageRotationChanged(EventArgs<ImageRotation> args)
		{
			RequestUpdate();
		}

		/// <summary>
		/// Asks for processing only when an image is set, using High priority and RaiseImageChanged
		/// as the completion callback. ImageChanging is raised in every case, even without an
		/// image.
		/// </summary>
		private void RequestUpdate()
		{
			lock (locker)
			{
				if (correctedImage != null)
				{
					RequestUpdate(ComputeProcessingPriority(), RaiseImageChanged);
				}
			}

			RaiseImageChanging();
		}

		private void RaiseImageChanging()
		{
			var handler = ImageChanging;
			if (handler != null)
			{
				handler();
			}
		}

		private void RaiseImageChanged(ImageChangedEventArgs e, EngineException exception)
		{
			// Empty args are left as they are. Non-empty args without a kind get this controller's
			// ImageKind, for example Fallback in the fallback controller.
			if (!e.IsEmpty && e.ImageKind == ImageKind.Undefined)
			{
				e.ImageKind = ImageKind;
			}

			var handler = ImageChanged;
			if (handler != null)
			{
				// Reads the field once, without the lock, so the null check and the value passed
				// use the same reference. With no image, the handler gets Empty args whatever was
				// passed in.
				var image = correctedImage;
				handler(image, image != null ? e : ImageChangedEventArgs.Empty, exception);
			}
		}
	}
}

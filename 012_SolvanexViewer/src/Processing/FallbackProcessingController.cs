/*
 * Throttles the base controller so a fallback image is requested once per change of corrected
 * image or settings, always at Normal priority.
 */
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using System.Windows;
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Scheduler;
using ImageChangedHandler = Solvanex.Preview.Interfaces.Scheduler.ImageChangedHandler;

namespace Solvanex.Viewer.Processing
{
	public class FallbackProcessingController : ProcessingController
	{
		/// <summary>
		/// Set when a new corrected image or new settings arrive, and cleared by the next forwarded
		/// request. It starts true so the first request after an image appears goes through.
		/// </summary>
		private volatile bool needToBeProcessed;

		public FallbackProcessingController([NotNull] IViewportTransformationController viewportTransformationController,
											[NotNull] ICorrectedImageProvider correctedImageProvider,
											[NotNull] ITargetRequest targetRequest)
			: base(viewportTransformationController, correctedImageProvider, targetRequest)
		{
			needToBeProcessed = true;
		}

		protected override ImageKind ImageKind { get { return ImageKind.Fallback; } }

		protected override void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
		{
			needToBeProcessed = true;

			base.OnCorrectedImageChanged(e);
		}

		protected override void OnImageSettingsChanged(EventArgs<ICorrectionSettings> args)
		{
			needToBeProcessed = true;

			base.OnImageSettingsChanged(args);
		}

		protected override void RequestUpdate(ProcessingPriority priority, ImageChangedHandler imageChangedHandler)
		{
			// Transform, rotation and initialization triggers also reach here, but they are
			// dropped while the flag is clear. The base calls this only when an image is present,
			// so the flag is not used up while there is none.
			if (needToBeProcessed)
			{
				needToBeProcessed = false;
				base.RequestUpdate(ProcessingPriority.Normal, imageChangedHandler);
			}
		}
	}
}

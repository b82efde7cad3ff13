/*
 * Builds the WPF transforms that place a corrected image in the viewport. The viewport controller
 * stores the point of interest (POI) normalized to the input image. transformToImageCoordinates
 * (rotate about 0.5,0.5, then scale by image size) plus the image's own projection converts it to
 * absolute output-image coordinates, and the inverse path converts back. The display transform
 * rotates and scales about that point, then translates it to the viewport centre. Controller and
 * image events rebuild these transforms and raise TransformChanged or PointOfInterestChanged.
 * Clamping, when enabled, keeps the viewport from showing past the image edges.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.UI;
using PostSharp.Patterns.Contracts;
using Solvanex.UI.Helpers;

namespace Solvanex.Viewer.Viewport
{
	public class ViewportTransformationController : IViewportTransformationController, IDisposable
	{
		/// <summary>
		/// Margin in viewport units, removed from each side before clamping, but only at zoom
		/// exactly 1.
		/// </summary>
		private const int ViewportMargin = 24;

		public event ValueChangedHandler<Point> PointOfInterestChanged;
		public event ValueChangedHandler<double> ScaleChanged;
		public event Action TransformChanged;

		public bool TrackSourceRotation
		{
			get;
			set;
		}

		public bool ClampPointOfInterestToImageBounds
		{
			get;
			set;
		}

		/// <summary>
		/// Returns absolute output-image coordinates. It falls back to the origin when there is no
		/// image or its output size is not positive.
		/// </summary>
		public virtual Point PointOfInterest
		{
			get
			{
				if (!HasCorrectedImageValidOutputSize(correctedImage))
				{
					return new Point();
				}

				return GetPointOfInterest(correctedImage.OutputSize, transformToImageCoordinates);
			}

			set
			{
				// Converts the absolute output point back to the normalized input point that the
				// controller stores.
				viewportController.PointOfInterest = ComputePointOfInterest(value, correctedImage?.OutputSize);
			}
		}

		public double Zoom
		{
			get { return viewportController.Zoom; }
			set { viewportController.Zoom = value; }
		}

		public ImageRotation Rotation => correctedImage?.Rotation ?? ImageRotation.Clockwise0;

		public Size ViewportSize
		{
			get
			{
				return viewportSize;
			}

			// Width and height are compared as a Point, so the transform is rebuilt only on a real
			// size change.
			set
			{
				if (((Point)viewportSize).IsDifferentThan((Point)value))
				{
					viewportSize = value;
					UpdateDisplayTransform();
					OnDisplayTransformUpdated();
				}
			}
		}

		public Size ScaledViewportSize => viewportSize.Scale(screenHelper.ScaleFactor);

		public virtual TransformGroup Transform => displayTransform;

		public virtual GeneralTransform InverseTransform => displayTransform.Inverse;

		public ViewportTransformationController(IViewportController viewportController, ICorrectedImageProvider correctedImageProvider)
			: this(viewportController, correctedImageProvider, ScreenHelper.Instance)
		{
		}

		/// <summary>
		/// The current image is read before RegisterEvents(correctedImage), so its events are
		/// hooked from the start. Both transform chains are created here but left at identity until
		/// an image or controller event updates them.
		/// </summary>
		public ViewportTransformationController([NotNull] IViewportController viewportController, [NotNull] ICorrectedImageProvider correctedImageProvider, [NotNull] IScreenHelper screenHelper)
		{
			this.viewportController = viewportController;
			this.correctedImageProvider = correctedImageProvider;
			correctedImage = correctedImageProvider.CorrectedImage;
			this.screenHelper = screenHelper;
			TrackSourceRotation = true;
			ClampPointOfInterestToImageBounds = false;

			RegisterEvents();
			RegisterEvents(correctedImage);

			InitTransform();
			InitDisplayTransform();
		}

		public void Dispose()
		{
			UnregisterEvents(correctedImage);
			UnregisterEvents();
		}

		/// <summary>
		/// Only acts when there is an image with a valid output size, because PointOfInterest would
		/// otherwise be the origin.
		/// </summary>
		public void OffsetPointOfInterestFromViewport(Vector delta)
		{
			if (HasCorrectedImageValidOutputSize(correctedImage))
			{
				PointOfInterest = ComputePointOfInterestFromViewport(delta);
			}
		}

		/// <summary>
		/// Centres on the given size. For example, 4000x3000 gives the point (2000,1500), which is
		/// stored in normalized form.
		/// </summary>
		public void ResetPointOfInterest(Size outputImageSize)
		{
			var image = correctedImage;
			if (HasCorrectedImageValidOutputSize(image))
			{
				var outputImagePoi = (Point)outputImageSize.Scale(0.5);
				viewportController.PointOfInterest = ComputePointOfInterest(outputImagePoi, outputImageSize);
			}
		}

		/// <summary>
		/// Builds an inverse display transform for another output size, as for a fit zoom. The
		/// rotation is negated, and for odd quarter turns the size is swapped before computing the
		/// zoom. C# % keeps the sign, so -90/90 gives -1, which is still nonzero. When the
		/// resulting zoom equals the current Zoom, the live inverse is returned instead of a new
		/// transform.
		/// </summary>
		public virtual GeneralTransform ComputeInverseTransformFromImageSize(Size outputImageSize)
		{
			var image = correctedImage;
			if (image == null)
			{
				return null;
			}

			var rotationDegrees = -RotationHelper.Instance.ConvertRotationToDegrees(image.Rotation);
			var rotatedOutputImageSize = (rotationDegrees / 90) % 2 != 0 ? outputImageSize.Swap() : outputImageSize;
			var zoom = viewportController.GetZoomValue(viewportSize, rotatedOutputImageSize);

			if (zoom.IsEqualTo(Zoom))
			{
				return InverseTransform;
			}

			var result = new TransformGroup();

			var rotate = new RotateTransform();
			var scale = new ScaleTransform();
			var translate = new TranslateTransform();

			result.Children.Add(rotate);
			result.Children.Add(scale);
			result.Children.Add(translate);

			UpdateDisplayTransform(zoom, outputImageSize, ref rotate, ref scale, ref translate);

			return result.Inverse;
		}

		/// <summary>
		/// The rotate and scale steps are both centred on the POI, so the POI stays put while they
		/// apply. The translate step then moves it to the viewport centre. For example, a viewport
		/// of 800x600 and a POI of (2000,1500) give an offset of (-1600,-1200). Dividing by
		/// ScaleFactor means zoom 1 with a factor of 1.5 yields a scale of 0.667.
		/// </summary>
		private void UpdateDisplayTransform(double zoom, Size? outputImageSize, ref RotateTransform rotate, ref ScaleTransform scale, ref TranslateTransform translate)
		{
			var poiInImageSpace = outputImageSize.HasValue
				? GetPointOfInterest(outputImageSize.Value, transformToImageCoordinates)
				: HasCorrectedImageValidOutputSize(correctedImage)
					? GetPointOfInterest(correctedImage.OutputSize, transformToImageCoordinates)
					: new Point();

			rotate.CenterX = poiInImageSpace.X;
			rotate.CenterY = poiInImageSpace.Y;
			rotate.Angle = RotationHelper.Instance.ConvertRotationToDegrees(Rotation);

			scale.CenterX = poiInImageSpace.X;
			scale.CenterY = poiInImageSpace.Y;
			scale.ScaleX = zoom / screenHelper.ScaleFactor;
			scale.ScaleY = zoom / screenHelper.ScaleFactor;

			var center = (Point)ViewportSize.Scale(0.5);
			var offset = center - poiInImageSpace;

			translate.X = offset.X;
			translate.Y = offset.Y;
		}

		/// <summary>
		/// Without an image or a positive size, the point skips clamping and projection and only
		/// goes through the inverse normalization.
		/// </summary>
		protected virtual Point ComputePointOfInterest(Point outputImagePoi, Size? outputImageSize)
		{
			var image = correctedImage;
			if (image != null && outputImageSize.GetValueOrDefault().IsPositive())
			{
				if (ClampPointOfInterestToImageBounds)
				{
					outputImagePoi = ClampPointOfInterest(outputImagePoi, outputImageSize.Value, ViewportSize, Zoom, Rotation);
				}

				outputImagePoi = image.ProjectAbsolutePointFromOutputToInput(outputImagePoi);
			}

			return transformToImageCoordinates.Inverse.Transform(outputImagePoi);
		}

		/// <summary>
		/// The viewport offset is divided by Zoom and rotated into image orientation, then added to
		/// the current absolute POI. For example, at zoom 2 with no rotation, an offset of (10,0)
		/// moves the POI 5 units along X.
		/// </summary>
		protected virtual Point ComputePointOfInterestFromViewport(Vector offset)
		{
			var deltaPoi = deltaRotationTransform.Transform((Point)(offset / Zoom));
			return deltaPoi.Offset(PointOfInterest);
		}

		/// <summary>
		/// Maps a normalized input point to an absolute output point. It returns false with the
		/// origin when there is no image with a valid output size.
		/// </summary>
		protected virtual bool TryComputePointOfInterestFromInputImage(TransformGroup toImageCoordinates, Point normalizedInputImagePoi, out Point absoluteOutputImagePoi)
		{
			var image = correctedImage;
			if (!HasCorrectedImageValidOutputSize(image))
			{
				absoluteOutputImagePoi = new Point();
				return false;
			}

			var normalizedOutputImagePoi = toImageCoordinates.Transform(normalizedInputImagePoi);
			absoluteOutputImagePoi = image.ProjectAbsolutePointFromInputToOutput(normalizedOutputImagePoi);
			return true;
		}

		/// <summary>
		/// rotationTransform turns normalized points about the image centre (0.5,0.5), and
		/// imageSizeTransform then scales them up to pixels. With no rotation and an image of
		/// 4000x3000, the point (0.5,0.5) becomes (2000,1500). deltaRotationTransform has no
		/// centre, so it rotates offset vectors rather than positions.
		/// </summary>
		protected virtual void InitTransform()
		{
			transformToImageCoordinates = new TransformGroup();
			imageSizeTransform = new ScaleTransform();
			rotationTransform = new RotateTransform(0, 0.5, 0.5);
			deltaRotationTransform = new RotateTransform();

			transformToImageCoordinates.Children.Add(rotationTransform);
			transformToImageCoordinates.Children.Add(imageSizeTransform);
		}

		/// <summary>
		/// Left unchanged when there is no image with a positive output size.
		/// </summary>
		protected virtual void UpdateTransform()
		{
			var image = correctedImage;
			if (HasCorrectedImageValidOutputSize(image))
			{
				UpdateTransform(image.Size, image.Rotation);
			}
		}

		private void UpdateTransform(Size imageSize, ImageRotation rotation)
		{
			rotationTransform.Angle = -RotationHelper.Instance.ConvertRotationToDegrees(rotation);
			deltaRotationTransform.Angle = rotationTransform.Angle;
			// Scales by image.Size rather than OutputSize; the projection calls convert between
			// the two spaces.
			imageSizeTransform.ScaleX = imageSize.Width;
			imageSizeTransform.ScaleY = imageSize.Height;
		}

		/// <summary>
		/// The children run in this order: rotate, scale, translate.
		/// </summary>
		protected virtual void InitDisplayTransform()
		{
			displayTransform = new TransformGroup();
			displayRotation = new RotateTransform();
			displayScale = new ScaleTransform();
			displayOffset = new TranslateTransform();

			displayTransform.Children.Add(displayRotation);
			displayTransform.Children.Add(displayScale);
			displayTransform.Children.Add(displayOffset);
		}

		protected virtual void UpdateDisplayTransform()
		{
			UpdateDisplayTransform(Zoom, null, ref displayRotation, ref displayScale, ref displayOffset);
		}

		private void OnTransformUpdated()
		{
			// The old value is always reported as the origin.
			PointOfInterestChanged.Raise(new Point(), PointOfInterest);
		}

		private void OnDisplayTransformUpdated()
		{
			TransformChanged?.Invoke();
		}

		private void RegisterEvents()
		{
			correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
			viewportController.PointOfInterestChanging += OnPointOfInterestChanging;
			viewportController.PointOfInterestChanged += OnPointOfInterestChanged;
			viewportController.ScaleChanged += OnScaleChanged;
		}

		private void UnregisterEvents()
		{
			correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
			viewportController.PointOfInterestChanging -= OnPointOfInterestChanging;
			viewportController.PointOfInterestChanged -= OnPointOfInterestChanged;
			viewportController.ScaleChanged -= OnScaleChanged;
		}

		private void RegisterEvents(ICorrectedImage image)
		{
			if (image != null)
			{
				image.Initialized += OnCorrectedImageInitialized;
				image.RotationChanged += OnRotationChanged;
				image.OutputSizeChanged += OnOutputSizeChanged;
				image.SettingsChanged += OnSettingsChanged;
				image.GeometryUpdated += OnGeometryUpdated;
			}
		}

		private void UnregisterEvents(ICorrectedImage image)
		{
			if (image != null)
			{
				image.Initialized -= OnCorrectedImageInitialized;
				image.RotationChanged -= OnRotationChanged;
				image.OutputSizeChanged -= OnOutputSizeChanged;
				image.SettingsChanged -= OnSettingsChanged;
				image.GeometryUpdated -= OnGeometryUpdated;
			}
		}

		/// <summary>
		/// Moves the image subscriptions from the old image to the new one, so that only the
		/// current image drives updates.
		/// </summary>
		private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
		{
			UnregisterEvents(correctedImage);
			correctedImage = e.NewValue;
			RegisterEvents(correctedImage);
		}

		private void OnRotationChanged(EventArgs<ImageRotation> args)
		{
			// Update point of interest if source image track rotation is activated.
			if (TrackSourceRotation)
			{
				// Rotates the normalized POI about the image centre by the rotation delta. This
				// keeps it on the same image content. Setting the POI already rebuilds the display
				// transform with the old rotation, so both transforms are rebuilt again below.
				var deltaDegrees = RotationHelper.Instance.ConvertRotationToDegrees(args.NewValue) - RotationHelper.Instance.ConvertRotationToDegrees(args.OldValue);
				var deltaRotation = new RotateTransform(deltaDegrees, 0.5f, 0.5f);
				viewportController.PointOfInterest = deltaRotation.Transform(viewportController.PointOfInterest);
			}

			UpdateTransform();
			UpdateDisplayTransform();

			OnTransformUpdated();
			OnDisplayTransformUpdated();
		}

		private void OnOutputSizeChanged(Size size)
		{
			UpdateTransform();
			UpdateDisplayTransform();

			OnTransformUpdated();
			OnDisplayTransformUpdated();
		}

		/// <summary>
		/// A null image resets both chains to identity and announces the display change.
		/// </summary>
		private void OnCorrectedImageInitialized(Size outputSize)
		{
			if (correctedImage != null)
			{
				UpdateTransform();
			}
			else
			{
				InitTransform();
				InitDisplayTransform();
				OnDisplayTransformUpdated();
			}

			OnTransformUpdated();
		}

		private void OnGeometryUpdated()
		{
			// A settings change only sets a flag. The rebuild happens on the next geometry update,
			// and several settings changes in between cause a single rebuild.
			if (refreshTransformRequested)
			{
				refreshTransformRequested = false;
				UpdateDisplayTransform();
				OnDisplayTransformUpdated();
			}
		}

		private void OnSettingsChanged(EventArgs<ICorrectionSettings> e)
		{
			refreshTransformRequested = true;
		}

		private void OnPointOfInterestChanging(CancellableEventArgs<Point> e)
		{
			// Replaces the proposed normalized value through the event arguments. It is unchanged
			// when clamping is off.
			e.NewValue = ClampPointOfInterestFromInputImage(e.NewValue, transformToImageCoordinates);
		}

		private void OnPointOfInterestChanged(EventArgs<Point> args)
		{
			UpdateDisplayTransform();
			OnDisplayTransformUpdated();
		}

		private void OnScaleChanged(EventArgs<double> args)
		{
			UpdateDisplayTransform();

			OnDisplayTransformUpdated();

			ScaleChanged.Forward(args);
		}

		private bool HasCorrectedImageValidOutputSize(ICorrectedImage image)
		{
			return image != null && image.OutputSize.IsPositive();
		}

		/// <summary>
		/// When the projection fails, the origin is returned without clamping.
		/// </summary>
		private Point GetPointOfInterest(Size size, TransformGroup toImageCoordinates)
		{
			Point result;
			if (TryComputePointOfInterestFromInputImage(toImageCoordinates, viewportController.PointOfInterest, out result) && ClampPointOfInterestToImageBounds && HasCorrectedImageValidOutputSize(correctedImage))
			{
				result = ClampPointOfInterest(result, size, viewportSize, Zoom, Rotation);
			}

			return result;
		}

		/// <summary>
		/// Converts the normalized point to output space, clamps it there, and converts it back to
		/// normalized form.
		/// </summary>
		private Point ClampPointOfInterestFromInputImage(Point normalizedInputImagePoi, TransformGroup toImageCoordinates)
		{
			var result = normalizedInputImagePoi;
			if (ClampPointOfInterestToImageBounds && HasCorrectedImageValidOutputSize(correctedImage))
			{
				Point imagePoi;
				if (TryComputePointOfInterestFromInputImage(toImageCoordinates, result, out imagePoi))
				{
					imagePoi = ClampPointOfInterest(imagePoi, correctedImage.OutputSize, ViewportSize, Zoom, Rotation);
					result = ComputePointOfInterest(imagePoi, correctedImage.OutputSize);
				}
			}

			return result;
		}

		/// <summary>
		/// Shrinks the valid POI area by half the visible image on each side. For example, a
		/// viewport of 800x600 at scale 1 becomes 752x552 after the margin, with a ScaleFactor of
		/// 1. For a 4000x3000 image the clamp size is 3248x2448 at (376,276), so X stays within
		/// 376..3624. When the image is smaller than the view, the size is 0 and the POI is pinned
		/// at the image centre. Quarter turns swap the viewport dimensions.
		/// </summary>
		private Point ClampPointOfInterest(Point imagePoi, Size imageSize, Size inputViewportSize, double scale, ImageRotation rotation)
		{
			var viewportMargin = scale.IsEqualTo(1.0) ? ViewportMargin : 0;
			inputViewportSize = new Size(Math.Max(0, inputViewportSize.Width - (viewportMargin * 2)), Math.Max(0, inputViewportSize.Height - (viewportMargin * 2)));

			var viewportSize = inputViewportSize
				.Scale(1.0 / scale)
				.Scale(screenHelper.ScaleFactor);

			if (rotation == ImageRotation.Clockwise90 || rotation == ImageRotation.Clockwise270)
			{
				viewportSize = viewportSize.Swap();
			}

			var clampSize = new Size(Math.Max(0, imageSize.Width - viewportSize.Width), Math.Max(0, imageSize.Height - viewportSize.Height));
			var clampPosition = new Point(Math.Max(0, (imageSize.Width - clampSize.Width) * 0.5), Math.Max(0, (imageSize.Height - clampSize.Height) * 0.5));
			var imageValidArea = new Rect(clampPosition, clampSize);

			return imagePoi.Clamp(imageValidArea);
		}
		
		private readonly IViewportController viewportController;
		private readonly ICorrectedImageProvider correctedImageProvider;
		private readonly IScreenHelper screenHelper;

		/// <summary>
		/// The image whose events are currently subscribed, replaced in OnCorrectedImageChanged.
		/// </summary>
		private ICorrectedImage correctedImage;
		private Size viewportSize;

		private TransformGroup transformToImageCoordinates;
		private ScaleTransform imageSizeTransform;
		private RotateTransform rotationTransform;
		private RotateTransform deltaRotationTransform;

		private TransformGroup displayTransform;
		private RotateTransform displayRotation;
		private ScaleTransform displayScale;
		private TranslateTransform displayOffset;

		/// <summary>
		/// Set by OnSettingsChanged and consumed by OnGeometryUpdated.
		/// </summary>
		private bool refreshTransformRequested;
	}
}

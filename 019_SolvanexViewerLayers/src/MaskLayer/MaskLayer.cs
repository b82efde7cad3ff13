/*
 * Decorates another viewer layer with a mask overlay. Its control is a MaskLayerControl bound to a
 * view model, and its visibility follows the decorated layer's through VisibilityChanged. Dispose
 * detaches that handler, disposes the decorated layer when it is disposable, and cleans up the
 * view model held as the control's DataContext.
 */
using System;

using Solvanex.Viewer.Interfaces;
using Solvanex.Viewer.Interfaces.Layers;
using Solvanex.Viewer.Interfaces.Viewport;
using GalaSoft.MvvmLight;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Layers.MaskLayer
{
	public class MaskLayer : ViewerLayer, IDisposable, IViewerLayerDecorator, IViewerLayer
	{
		private readonly IViewerLayer decoratedLayer;

		public IViewerLayer DecoratedLayer
		{
			get
			{
				return decoratedLayer;
			}
		}

		[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
		public MaskLayer(IViewerLayer layer, IViewportTransformationController viewportTransformationController, IMask mask)
			: this(layer, new MaskLayerViewModel(layer, viewportTransformationController, mask))
		{
		}

		/// <summary>
		/// This constructor takes any ICleanup as the view model, which Dispose later reaches
		/// through the control's DataContext.
		/// </summary>
		internal MaskLayer([NotNull] IViewerLayer layer, ICleanup viewModel)
			: base(new MaskLayerControl
			{
				DataContext = viewModel
			})
		{
			decoratedLayer = layer;
			base.Name = "MaskLayer";
			RegisterEvents();
			// Syncs once here, because the event only reports later changes.
			UpdateVisibility();
		}

		public void Dispose()
		{
			UnregisterEvents();
			(decoratedLayer as IDisposable)?.Dispose();
			((ICleanup)base.Control.DataContext).Cleanup();
		}

		private void UpdateVisibility()
		{
			base.IsVisible = decoratedLayer.IsVisible;
		}

		private void RegisterEvents()
		{
			decoratedLayer.VisibilityChanged += OnLayerVisibilityChanged;
		}

		private void UnregisterEvents()
		{
			decoratedLayer.VisibilityChanged -= OnLayerVisibilityChanged;
		}

		private void OnLayerVisibilityChanged(IViewerLayer layer)
		{
			UpdateVisibility();
		}
	}
}

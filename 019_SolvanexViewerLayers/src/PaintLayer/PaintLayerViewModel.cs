/*
 * Holds the ink drawing settings for a paint layer and exposes the viewport transform and image
 * size that the drawing surface needs. The pen starts as a 5-unit highlighter in the first palette
 * colour. StrokeColor, StrokeSize and IsHighlighter all read and write the one DrawingAttributes
 * object. The current corrected image is cached so its OutputSizeChanged subscription can be moved
 * when the provider swaps images. Cleanup removes both the image subscription and the provider
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using Solvanex.Viewer.Interfaces.Helpers;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;

namespace Solvanex.Viewer.Layers.PaintLayer
{
    [ExcludeFromCodeCoverage]
    public class PaintLayerViewModel : ViewModelBase
    {
        readonly IViewportTransformationController viewportTransformationController;
        readonly ICorrectedImageProvider correctedImageProvider;

        /// <summary>
        /// Cached image whose OutputSizeChanged event is subscribed; replaced in
        /// OnCorrectedImageChanged and may be null.
        /// </summary>
        ICorrectedImage correctedImage;
        /// <summary>
        /// Fixed palette offered to the view; StrokeColor looks brushes up in it by colour.
        /// </summary>
        readonly List<SolidColorBrush> colors = new List<SolidColorBrush>();

        public PaintLayerViewModel(IViewportTransformationController viewportTransformationController, ICorrectedImageProvider correctedImageProvider)
        {
            if (viewportTransformationController == null)
            {
                throw new ArgumentNullException("viewportTransformationController");
            }
            if (correctedImageProvider == null)
            {
                throw new ArgumentNullException("correctedImageProvider");
            }

            this.viewportTransformationController = viewportTransformationController;
            this.correctedImageProvider = correctedImageProvider;

            // Caches the image present now, so its size events are followed before any
            // CorrectedImageChanged arrives.
            correctedImage = correctedImageProvider.CorrectedImage;

            RegisterEvents();
            RegisterEvents(correctedImage);

            // The palette must be filled before colors[0] is read below, which makes gray the
            // default colour.
            FillColorsList();

            DrawingAttributes = new DrawingAttributes();
            StrokeSize = 5;
            this.DrawingAttributes.Color = colors[0].Color;
            this.DrawingAttributes.IsHighlighter = true;
        }
        #region properties

        public DrawingAttributes DrawingAttributes { get; private set; }

        
        /// <summary>
        /// Returns the palette brush whose colour equals the pen colour, or null when the pen
        /// colour is not in the palette. The setter copies only the colour and needs a non-null
        /// brush.
        /// </summary>
        public SolidColorBrush StrokeColor
        {
            get
            {
                return colors.FirstOrDefault(c => c.Color == DrawingAttributes.Color);
            }
            set
            {
                DrawingAttributes.Color = value.Color;
            }
        }

        
        /// <summary>
        /// Width and height are always set together, so the getter can return the width alone.
        /// </summary>
        public double StrokeSize
        {
            get
            {
                return DrawingAttributes.Width;
            }
            set
            {
                DrawingAttributes.Width = value;
                DrawingAttributes.Height = value;
            }
        }

        public List<SolidColorBrush> StrokeColors
        {
            get
            {
                return colors;
            }
        }
        public bool IsHighlighter
        {
            get
            {
                return DrawingAttributes.IsHighlighter;
            }
            set
            {
                DrawingAttributes.IsHighlighter = value;
            }
        }
        

        public Transform Transform
        {
            get
            {
                return viewportTransformationController.Transform;
            }
        }

        /// <summary>
        /// Size.Empty when there is no image; otherwise the output size of the cached image.
        /// </summary>
        public Size Size
        {
            get
            {
                return correctedImage == null ? Size.Empty : correctedImage.OutputSize;
            }
        }

        #endregion

        #region ViewModelBase Members

        public override void Cleanup()
        {
            base.Cleanup();

            UnregisterEvents(correctedImage);
            UnregisterEvents();
        }

        #endregion

        #region Help methods

        private void FillColorsList()
        {
            colors.Add(new SolidColorBrush(Colors.Gray));

            colors.Add(new SolidColorBrush(Colors.LightGreen));
            colors.Add(new SolidColorBrush(Colors.LightSkyBlue));
            colors.Add(new SolidColorBrush(Colors.MediumAquamarine));

            colors.Add(new SolidColorBrush(Colors.Red));
            colors.Add(new SolidColorBrush(Colors.Yellow));
        }

        #endregion

        #region Events handling
        private void RegisterEvents()
        {
            viewportTransformationController.TransformChanged += OnTransformChanged;
            correctedImageProvider.CorrectedImageChanged += OnCorrectedImageChanged;
        }

        private void UnregisterEvents()
        {
            viewportTransformationController.TransformChanged -= OnTransformChanged;
            correctedImageProvider.CorrectedImageChanged -= OnCorrectedImageChanged;
        }

        private void RegisterEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.OutputSizeChanged += OnOutputSizeChanged;
            }
        }

        private void UnregisterEvents(ICorrectedImage image)
        {
            if (image != null)
            {
                image.OutputSizeChanged -= OnOutputSizeChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from the cached image rather than e.OldValue, so the cache decides which
        /// subscription is removed. The Size notification covers the change of image.
        /// </summary>
        private void OnCorrectedImageChanged(EventArgs<ICorrectedImage> e)
        {
            UnregisterEvents(correctedImage);

            correctedImage = e.NewValue;

            RegisterEvents(correctedImage);

            RaisePropertyChanged(() => Size);
        }

        private void OnTransformChanged()
        {
            RaisePropertyChanged(() => Transform);
        }

        private void OnOutputSizeChanged(Size size)
        {
            RaisePropertyChanged(() => Size);
        }
        #endregion
    }
}

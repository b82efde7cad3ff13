/*
 * Reports the color of the visible pixel at a chosen position in a display area. The color is
 * recomputed on a background queue whenever the position is set or that area renders an image.
 * SetColorPickerAreaAndPosition stores the area and the position, then queues a computation.
 * ComputePickedColor raises PickedColorChanged only when the color it reads differs from the last
 * one. ResetColorPicker clears the position and the remembered color, then raises the event with
 * null.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Windows;
using PelveNex;
using PelveNex.CorrectionEngine.Interfaces.Color;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Logger.Extension;
using PelveNex.Threading;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using Solvanex.Processing.Properties;

#endregion

namespace LandeZa.OpticsPro.Preview
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class PreviewColorPicker : IPreviewColorPicker, ISharedModule
    {
        #region Members

        private readonly BackgroundQueue<PreviewColorPicker> asyncUpdateQueue;

        private IDisplayArea displayArea;

        /// <summary>
        /// Last color read by ComputePickedColor, used to suppress repeated events. It is null both
        /// before the first read and after ResetColorPicker.
        /// </summary>
        private Color? previousColor;
        #endregion

        #region Constructor

        public PreviewColorPicker()
        {
            // Each work item is this instance itself, so ComputePickedColor reads Position and
            // DisplayArea as they are when the item runs, not as they were when it was queued.
            asyncUpdateQueue = new BackgroundQueue<PreviewColorPicker>(ComputePickedColor, new ThreadPoolThreadProvider(), 1, true);
        }

        #endregion

        #region Events

        public event Action<Color?> PickedColorChanged;

        #endregion

        #region Properties

        public Point Position { get; private set; }

        public IDisplayArea DisplayArea
        {
            get { return displayArea; }
            // The handler is detached from the old area before the swap so its renders stop
            // triggering recomputation. Passing the same area again detaches and reattaches,
            // leaving one subscription.
            private set
            {
                if (displayArea != null)
                {
                    displayArea.ImageRendered -= OnImageRendered;
                }
                displayArea = value;
                displayArea.ImageRendered += OnImageRendered;
            }
        }

        #endregion

        #region Public Methods

        public void SetColorPickerAreaAndPosition(IDisplayArea newDisplayArea, Point position)
        {
            if (newDisplayArea == null)
            {
                throw new ArgumentNullException("newDisplayArea");
            }
            DisplayArea = newDisplayArea;
            Position = position;
            ComputePickedColorAsync();
        }

        public void ResetColorPicker()
        {
            Position = default(Point);
            previousColor = default(Color?);
            // Unlike the computed path, this raises the event even if the last reported color was
            // already null.
            RaisePickedColorChanged(default(Color?));
        }

        #endregion

        #region Private methods

        private void ComputePickedColor(IWorkItem<PreviewColorPicker> workItem)
        {
            PreviewColorPicker instance = workItem.Item;
            var color = new Color?();
            // With no area set, GetVisiblePixel is not called, so color stays null and the result
            // is false.
            bool getPixelResult = (instance.DisplayArea != null && instance.DisplayArea.GetVisiblePixel(instance.Position, out color, 0u));
            Color? tempColor = color;
            // The raw out value is remembered even when the read fails, but the event then carries
            // null.
            if (tempColor != instance.previousColor)
            {
                instance.previousColor = tempColor;
                instance.RaisePickedColorChanged(getPixelResult ? color : default(Color?));
            }
        }

        private void ComputePickedColorAsync()
        {
            asyncUpdateQueue.AddWorkItem(this);
        }

        private void RaisePickedColorChanged(Color? color)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var handler = PickedColorChanged;
            if (handler != null)
            {
                handler(color);
            }
        }

        private void OnImageRendered()
        {
            ComputePickedColorAsync();
        }

        #endregion
    }
}

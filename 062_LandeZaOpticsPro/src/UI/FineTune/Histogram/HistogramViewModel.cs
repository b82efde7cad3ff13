// Written for the histogram palette's plug-in (HistogramCorrectionPlugin.cs): the histogram of the
// low-scale preview that the customize tab's viewer asks for with the histogram on (033's
// ViewerContext), as one line per channel, redrawn each time that preview is processed.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces.Preview;
using PelveNex.UI.UI.Viewing;
using Solvanex.Correction.Common.ViewModel;
using Point = System.Windows.Point;

namespace LandeZa.OpticsPro.UI.FineTune.Histogram
{
    internal class HistogramViewModel : PaletteViewModelBase
    {
        private readonly ViewerContext viewerContext;
        private IMultiscaleOutput output;

        public HistogramViewModel(ViewerContext viewerContext)
        {
            this.viewerContext = viewerContext;
            viewerContext.CorrectedItem.PreviewAvailable += this.OnPreviewAvailable;
        }

        public PointCollection Red { get; private set; }

        public PointCollection Green { get; private set; }

        public PointCollection Blue { get; private set; }

        public override void Cleanup()
        {
            this.viewerContext.CorrectedItem.PreviewAvailable -= this.OnPreviewAvailable;
            this.Watch(null);
            base.Cleanup();
        }

        /// <summary>
        /// The viewer's image was processed: its low-scale preview is made anew with each item, so
        /// the one of the current item is watched (and shown, when it is already processed).
        /// </summary>
        private void OnPreviewAvailable(IMultiscaleOutput displayed, uint scale)
        {
            var lowScale = this.viewerContext.GetThumbnailCorrectedPreviewOutput();
            if (lowScale != this.output)
            {
                this.Watch(lowScale);
                for (uint s = 0; lowScale != null && s <= lowScale.LowestScale; s++)
                {
                    this.Show(lowScale.GetImage(s));
                }
            }
        }

        private void Watch(IMultiscaleOutput lowScale)
        {
            if (this.output != null)
            {
                this.output.TargetProcessed -= this.OnTargetProcessed;
            }
            this.output = lowScale;
            if (this.output != null)
            {
                this.output.TargetProcessed += this.OnTargetProcessed;
            }
        }

        private void OnTargetProcessed(IMultiscaleOutput multiscaleOutput, uint scale, LandeZa.OpticsPro.Interfaces.ICorrectionSettings sourceSettings, Rectangle region)
        {
            this.Show(multiscaleOutput.GetImage(scale));
        }

        private void Show(ITargetImage image)
        {
            if (image == null)
            {
                return;
            }
            var histogram = ImageHistogram.Count(image);
            double max = Math.Max(1, histogram.Red.Concat(histogram.Green).Concat(histogram.Blue).Max());
            this.Red = Line(histogram.Red, max);
            this.Green = Line(histogram.Green, max);
            this.Blue = Line(histogram.Blue, max);
            this.RaisePropertyChanged(nameof(this.Red));
            this.RaisePropertyChanged(nameof(this.Green));
            this.RaisePropertyChanged(nameof(this.Blue));
        }

        /// <summary>
        /// Value 0 to 255 across, count up to 100 (the highest count); frozen, since it is made on
        /// the engine's thread and drawn on the window's.
        /// </summary>
        private static PointCollection Line(int[] counts, double max)
        {
            var line = new PointCollection(counts.Select((count, value) => new Point(value, 100 - 100 * count / max)));
            line.Freeze();
            return line;
        }
    }
}

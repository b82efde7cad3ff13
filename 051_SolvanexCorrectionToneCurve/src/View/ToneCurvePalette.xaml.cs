using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.ToneCurve.ViewModel;

namespace Solvanex.Correction.ToneCurve.View
{
    /// <summary>
    /// The tone curve palette of the plug-in (written for it, like the other parts' palettes). The
    /// curve of the current channel is edited here: a click adds a point or grabs the nearest one,
    /// a drag moves it between its neighbours, a right click removes it (not the two end points);
    /// the points go to the view model when the mouse is released.
    /// </summary>
    internal partial class ToneCurvePalette : CorrectionPaletteBase<ToneCurveViewModel>
    {
        private const double CurveSize = 255.0;

        private const double GrabDistance = 6.0;

        private ToneCurveViewModel viewModel;

        private List<Point> points = new List<Point>();

        private int draggedIndex = -1;

        public ToneCurvePalette()
        {
            InitializeComponent();
            this.DataContextChanged += this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.viewModel != null)
            {
                this.viewModel.ContextChanged -= this.OnContextChanged;
            }

            this.viewModel = e.NewValue as ToneCurveViewModel;
            if (this.viewModel != null)
            {
                this.viewModel.ContextChanged += this.OnContextChanged;
            }

            this.Reload();
        }

        /// <summary>
        /// The settings may change on another thread (undo, another palette): reload on the UI one.
        /// </summary>
        private void OnContextChanged()
        {
            this.Dispatcher.BeginInvoke(this.Reload);
        }

        private void Reload()
        {
            // A drag in progress keeps its points until the mouse is released.
            if (this.draggedIndex >= 0)
            {
                return;
            }

            this.points = this.viewModel != null && this.viewModel.Controller != null
                ? new List<Point>(this.viewModel.GetPoints(this.viewModel.CurrentChannel))
                : new List<Point> { new Point(0, 0), new Point(CurveSize, CurveSize) };
            this.Draw();
        }

        private void Draw()
        {
            // The curve area's y axis points down; curve values point up.
            this.Curve.Points = new PointCollection(this.points.Select(p => new Point(p.X, CurveSize - p.Y)));
        }

        private Point ToCurve(MouseEventArgs e)
        {
            var position = e.GetPosition(this.CurveArea);
            return new Point(Clamp(position.X), Clamp(CurveSize - position.Y));
        }

        private int FindNearest(Point point)
        {
            for (int i = 0; i < this.points.Count; i++)
            {
                if ((this.points[i] - point).Length <= GrabDistance)
                {
                    return i;
                }
            }

            return -1;
        }

        private void OnCurveMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.viewModel == null || !this.viewModel.IsEditable)
            {
                return;
            }

            var point = this.ToCurve(e);
            this.draggedIndex = this.FindNearest(point);
            if (this.draggedIndex < 0)
            {
                // A new point goes in the place its abscissa gives it.
                this.draggedIndex = this.points.FindIndex(p => p.X > point.X);
                if (this.draggedIndex < 0)
                {
                    this.draggedIndex = this.points.Count;
                }

                this.points.Insert(this.draggedIndex, point);
                this.Draw();
            }

            this.CurveArea.CaptureMouse();
            e.Handled = true;
        }

        private void OnCurveMouseMove(object sender, MouseEventArgs e)
        {
            if (this.draggedIndex < 0)
            {
                return;
            }

            // A point stays between its neighbours, so the curve remains a function of its input.
            var point = this.ToCurve(e);
            double minimum = this.draggedIndex > 0 ? this.points[this.draggedIndex - 1].X + 1 : 0;
            double maximum = this.draggedIndex < this.points.Count - 1 ? this.points[this.draggedIndex + 1].X - 1 : CurveSize;
            this.points[this.draggedIndex] = new Point(Math.Max(minimum, Math.Min(maximum, point.X)), point.Y);
            this.Draw();
        }

        private void OnCurveMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.draggedIndex < 0)
            {
                return;
            }

            this.draggedIndex = -1;
            this.CurveArea.ReleaseMouseCapture();
            this.viewModel.SetPoints(this.viewModel.CurrentChannel, new List<Point>(this.points));
        }

        private void OnCurveMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.viewModel == null || !this.viewModel.IsEditable || this.draggedIndex >= 0)
            {
                return;
            }

            int index = this.FindNearest(this.ToCurve(e));
            if (index > 0 && index < this.points.Count - 1)
            {
                this.points.RemoveAt(index);
                this.Draw();
                this.viewModel.SetPoints(this.viewModel.CurrentChannel, new List<Point>(this.points));
            }
        }

        private static double Clamp(double value)
        {
            return Math.Max(0, Math.Min(CurveSize, value));
        }
    }
}

/*
 * Ties two point handles into one line handle: moving the line moves both endpoints, and a change
 * to either endpoint is reported as a change of the line. The isUpdating flag silences the
 * endpoint events raised during Offset and MoveTo. One combined notification for Point1, Point2
 * and the position follows instead of one per endpoint. Cleanup detaches the handle from the
 * endpoint events that the constructor subscribes to.
 */
using System.Windows;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using Solvanex.Viewer.Interfaces;

namespace Solvanex.Viewer.Layers.Mask
{
    public class LineHandleViewModel : MaskHandleViewModelBase
    {
        readonly PointHandleViewModel pointHandle1;
        readonly PointHandleViewModel pointHandle2;

        /// <summary>
        /// True while Offset or MoveTo is moving the endpoints; a nested call to either method
        /// during that time does nothing.
        /// </summary>
        bool isUpdating;

        public LineHandleViewModel([NotNull] PointHandleViewModel point1, [NotNull]PointHandleViewModel point2, IMouseCaptureService mouseCaptureService)
            : base(mouseCaptureService)
        {
            this.pointHandle1 = point1;
            this.pointHandle2 = point2;

            RegisterEvents();
        }

        public double Thickness { get; set; }

        public Point Point1 { get { return pointHandle1.Position; } }

        public Point Point2 { get { return pointHandle2.Position; } }

        public override void Cleanup()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Moves both endpoints by the same vector. The flag is cleared before the notification in
        /// finally, so the plain, unforced raise passes its check and the line reports one change
        /// instead of two.
        /// </summary>
        public override void Offset(Vector offset)
        {
            if (!isUpdating)
            {
                try
                {
                    isUpdating = true;

                    pointHandle1.Offset(offset);
                    pointHandle2.Offset(offset);
                }
                finally
                {
                    isUpdating = false;
                    RaisePointHandlePositionChanged(this);
                }
            }
        }

        /// <summary>
        /// Places both endpoints at absolute positions. Here the raise comes before the flag is
        /// cleared, so it must be forced to get past the isUpdating check.
        /// </summary>
        public void MoveTo(Point point1, Point point2)
        {
            if (!isUpdating)
            {
                try
                {
                    isUpdating = true;

                    pointHandle1.Position = point1;
                    pointHandle2.Position = point2;
                }
                finally
                {
                    RaisePointHandlePositionChanged(this, true);
                    isUpdating = false;
                }
            }
        }

        private void RegisterEvents()
        {
            pointHandle1.PositionChanged += RaisePointHandlePositionChanged;
            pointHandle2.PositionChanged += RaisePointHandlePositionChanged;
        }

        private void UnregisterEvents()
        {
            pointHandle1.PositionChanged -= RaisePointHandlePositionChanged;
            pointHandle2.PositionChanged -= RaisePointHandlePositionChanged;
        }

        private void RaisePointHandlePositionChanged(IMaskHandle handle)
        {
            RaisePointHandlePositionChanged(handle, false);
        }

        /// <summary>
        /// Turns an endpoint change into change notifications for both endpoint properties and the
        /// line's position. During an update these are dropped unless force is set.
        /// </summary>
        private void RaisePointHandlePositionChanged(IMaskHandle handle, bool force)
        {
            if (!isUpdating || force)
            {
                RaisePropertyChanged(() => Point1);
                RaisePropertyChanged(() => Point2);

                OnPositionChanged(handle);
            }
        }
    }
}

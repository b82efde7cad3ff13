// ReSharper disable ClassNeverInstantiated.Global
namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using PelveNex.Helpers;
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.UI.UI.Viewing.Display;
    using PostSharp.Patterns.Contracts;

    public class ToolLineHandle : IToolHandle
    {
        private bool isMouseOver;

        /// <summary>
        /// Both endpoints' screen points, captured at the first move of a drag. Every later move
        /// offsets these by the total delta, and deselecting clears them so the next drag captures
        /// again.
        /// </summary>
        private Point? mouseDownPoint1;
        private Point? mouseDownPoint2;
        private bool isSelected;

        /// <summary>
        /// Protected so the segment subclass can run its own hover test on the same endpoints and
        /// radius.
        /// </summary>
        protected readonly IToolPointHandle toolPoint1;
        protected readonly IToolPointHandle toolPoint2;
        protected readonly double radius;

        public ToolLineHandle(
            [NotNull]IToolPointHandle toolPoint1,
            [NotNull]IToolPointHandle toolPoint2,
            double radius)
        {
            if (toolPoint1 == null)
            {
                throw new ArgumentNullException("toolPoint1");
            }

            if (toolPoint2 == null)
            {
                throw new ArgumentNullException("toolPoint2");
            }

            if (radius <= 0.0)
            {
                throw new ArgumentOutOfRangeException("radius");
            }

            this.toolPoint1 = toolPoint1;
            this.toolPoint2 = toolPoint2;
            this.radius = radius;
        }

        public bool IsMouseOver
        {
            get
            {
                return this.isMouseOver;
            }

            set
            {
                // Copies the line's hover flag onto both endpoints, overwriting whatever they
                // held.
                this.isMouseOver = value;
                this.toolPoint1.IsMouseOver = this.isMouseOver;
                this.toolPoint2.IsMouseOver = this.isMouseOver;
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                this.isSelected = value;
                if (!this.isSelected)
                {
                    this.mouseDownPoint1 = null;
                    this.mouseDownPoint2 = null;
                }
            }
        }

        public IToolPointHandle PointHandle1
        {
            get
            {
                return this.toolPoint1;
            }
        }

        public IToolPointHandle PointHandle2
        {
            get
            {
                return this.toolPoint2;
            }
        }

        public void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            // The line counts as hovered only when neither endpoint is, so endpoint hover takes
            // precedence; for that to hold, the endpoints' status needs updating before this call.
            if (!this.PointHandle1.IsMouseOver && !this.PointHandle2.IsMouseOver)
            {
                this.IsMouseOver = this.CheckMouseOverInternal(displayArea, context, mousePoint);
            }
            else
            {
                this.IsMouseOver = false;
            }
        }

        public bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, Vector delta, bool clampToBorders)
        {
            // A zero drag offset changes nothing and reports false.
            if (MathHelper.IsEqualTo(delta.Length, 0, 0.0001))
            {
                return false;
            }

            // First move of a drag: capture the unclamped start points. If either cannot be
            // projected, the move fails and nothing is captured.
            if (this.mouseDownPoint1 == null || this.mouseDownPoint2 == null)
            {
                Point p1;
                Point p2;

                if (this.toolPoint1.TryGetScreenCoordinates(displayArea, context, out p1) &&
                    this.toolPoint2.TryGetScreenCoordinates(displayArea, context, out p2))
                {
                    this.mouseDownPoint1 = p1;
                    this.mouseDownPoint2 = p2;
                }
                else
                {
                    return false;
                }
            }

            Point newPoint1;
            Point newPoint2;
            // Trial move of both endpoints by the full delta, clamped as asked, to see how far
            // each can actually go.
            if (!this.toolPoint1.TryComputeScreenCoordinates(displayArea, context, this.mouseDownPoint1.Value + delta, clampToBorders, out newPoint1) ||
                !this.toolPoint2.TryComputeScreenCoordinates(displayArea, context, this.mouseDownPoint2.Value + delta, clampToBorders, out newPoint2))
            {
                return false;
            }

            Vector newMove1 = newPoint1 - this.mouseDownPoint1.Value;
            Vector newMove2 = newPoint2 - this.mouseDownPoint2.Value;
            // How far each endpoint's possible move falls short of the requested one; zero for an
            // endpoint that was not clamped.
            Vector delta1 = newMove1 - delta;
            Vector delta2 = newMove2 - delta;

            // Threshold on the squared shortfall, looser when zoomed in. If both endpoints fall
            // short beyond it, the move is rejected.
            double lengthTreshold = displayArea.ZoomManager.ScaleFactor > 1.0f ? 0.01 : 0.001;
            if (MathHelper.IsDifferentThan(delta1.LengthSquared, 0, lengthTreshold) && MathHelper.IsDifferentThan(delta2.LengthSquared, 0, lengthTreshold))
            {
                return false;
            }

            // Takes the move of the endpoint that fell short more, so both shift by the same
            // constrained screen offset. Example: delta (10, 0) with endpoint 1 able to move only
            // (4, 0) gives delta1 (-6, 0), squared 36. That is not below delta2's 0, so delta
            // becomes (4, 0).
            delta = delta1.LengthSquared < delta2.LengthSquared ? newMove2 : newMove1;

            // Confirms both shifted points still project without clamping before anything is set.
            if (!this.toolPoint1.TryComputeScreenCoordinates(displayArea, context, this.mouseDownPoint1.Value + delta, false, out newPoint1) ||
                !this.toolPoint2.TryComputeScreenCoordinates(displayArea, context, this.mouseDownPoint2.Value + delta, false, out newPoint2))
            {
                return false;
            }

            // Applies the common offset to both endpoints with clamping on; endpoint 2 is set only
            // if endpoint 1 succeeded.
            return this.toolPoint1.TrySetFromScreenCoordinates(displayArea, context, this.mouseDownPoint1.Value + delta, true) &&
                   this.toolPoint2.TrySetFromScreenCoordinates(displayArea, context, this.mouseDownPoint2.Value + delta, true);
        }

        protected virtual bool CheckMouseOverInternal(DisplayArea displayArea, IProjectionContext context, Point mousePoint)
        {
            Point point1;
            Point point2;
            if (this.toolPoint1.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point1) &&
                this.toolPoint2.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point2))
            {
                // Project point on line (point1, point2) and get the distance of the perpendicular
                Vector point1ToMouse = mousePoint - point1;
                Vector point1ToPoint2 = point2 - point1;
                // Ratio of the mouse vector's projection onto the line to the line's length. For
                // point1 (0, 0), point2 (10, 0) and mouse (5, 3), it is 50 / 100 = 0.5, giving a
                // projection of (5, 0) and a distance of 3. If the endpoints coincide, the divisor
                // is 0, the arithmetic yields NaN, and the test is false.
                double coefficient = Vector.Multiply(point1ToMouse, point1ToPoint2) /
                                     Vector.Multiply(
                                         point1ToPoint2,
                                         point1ToPoint2);
                Vector projOfMouseOnSegment = new Vector(point1ToPoint2.X * coefficient, point1ToPoint2.Y * coefficient);
                // Measures distance to the infinite line, so hover is also reported beyond either
                // endpoint; ToolSegmentHandle narrows this.
                return (point1ToMouse - projOfMouseOnSegment).Length <= this.radius;
            }

            return false;
        }
    }
}

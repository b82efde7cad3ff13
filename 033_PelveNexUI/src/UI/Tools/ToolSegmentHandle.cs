/*
 * Narrows the line handle's hover test to the segment between its two endpoints. Everything else
 * is inherited, including endpoint hover precedence and dragging.
 */
namespace PelveNex.UI.UI.Tools
{
    using LandeZa.OpticsPro.Interfaces;
    using PelveNex.UI.UI.Viewing.Display;

    public class ToolSegmentHandle : ToolLineHandle
    {
        public ToolSegmentHandle(IToolPointHandle toolPoint1, IToolPointHandle toolPoint2, double radius)
            : base(toolPoint1, toolPoint2, radius)
        {
        }

        protected override bool CheckMouseOverInternal(DisplayArea displayArea, IProjectionContext context, System.Windows.Point mousePoint)
        {
            System.Windows.Point point1;
            System.Windows.Point point2;
            if (this.toolPoint1.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point1) &&
                this.toolPoint2.TryGetScreenCoordinatesClampedToImage(displayArea, context, out point2))
            {
                // Project point on line (point1, point2) and get the distance of the perpendicular
                System.Windows.Vector point1ToMouse = mousePoint - point1;
                System.Windows.Vector point1ToPoint2 = point2 - point1;
                double coefficient = System.Windows.Vector.Multiply(point1ToMouse, point1ToPoint2) /
                                     System.Windows.Vector.Multiply(
                                         point1ToPoint2,
                                         point1ToPoint2);
                System.Windows.Vector projOfMouseOnSegment = new System.Windows.Vector(point1ToPoint2.X * coefficient, point1ToPoint2.Y * coefficient);

                // Beyond the inherited distance test, coefficient >= 0 rules out the mouse lying
                // before point1 along the line.
                if ((point1ToMouse - projOfMouseOnSegment).Length <= this.radius && coefficient >= 0)
                {
                    // Check that distance of mouse to point1 is smaller than (point2 - point1)
                    coefficient = System.Windows.Vector.Multiply(mousePoint - point2, -point1ToPoint2);
                    return coefficient >= 0;
                }
            }

            return false;
        }
    }
}

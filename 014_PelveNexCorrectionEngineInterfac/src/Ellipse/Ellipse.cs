namespace PelveNex.CorrectionEngine.Interfaces.Ellipse
{
    using System.Windows;

    /// <summary>
    /// Points are in the coordinates of whatever image the ellipse belongs to. Angle 0 puts pointA
    /// straight above the center.
    /// </summary>
    public interface IEllipse
    {
        /// <summary> 
        /// Ellipse center.
        /// </summary>
        Point Center { get; set; }

        /// <summary> 
        /// Ellipse vertical radius.
        /// </summary>
        double RadiusA { get; set; }

        /// <summary> 
        /// Ellipse horizontal radius.
        /// </summary>
        double RadiusB { get; set; }

        /// <summary> 
        /// Ellipse clockwise rotation angle.
        /// If Angle = 0 then:
        ///  - pointA = new Point(Center.X, Center.Y - RadiusA)
        ///  - pointB = new Point(Center.X + RadiusB, Center.Y)
        /// </summary>
        double Angle { get; set; }

        /// <summary>
        /// Returns the center, the point at the extrema of vertical radius and point at the extrema of horizontal radius of
        /// the current ellipse.
        /// </summary>
        /// <param name="center">[out] Center of the current ellipse.</param>
        /// <param name="pointA">[out] Point at the extrema of the current ellipse vertical radius.</param>
        /// <param name="pointB">[out] Point at the extrema of the current ellipse horizontal radius.</param>
        void GetPoints(out Point center, out Point pointA, out Point pointB);

        /// <summary>
        /// Returns the center, the point at the extrema of vertical radius and point at the extrema of horizontal radius of
        /// the current ellipse.
        /// </summary>
        /// <param name="angle">The clockwise rotation angle to use for the center/pointA/pointB computation.</param>
        /// <param name="center">[out] Center of the current ellipse, modified by the given angle.</param>
        /// <param name="pointA">[out] Point at the extrema of the current ellipse vertical radius, modified by the given angle.</param>
        /// <param name="pointB">[out] Point at the extrema of the current ellipse horizontal radius, modified by the given angle.</param>
        void GetPoints(ref double angle, out Point center, out Point pointA, out Point pointB);

        /// <summary>
        /// Returns an array of points representing the current ellipse.
        /// Each point is contained in the ellipse.
        /// Each couple of consecutive points is also contained in the ellipse defined by those two points.
        /// </summary>
        /// <param name="count">The size of the output array.</param>
        /// <returns>The sample of points in the current ellipse.</returns>
        Point[] Sample(int count);
    }

    /// <summary>
    /// Describes an ellipse where center, radiusA/radiusB and the clockwise rotation angle are normalized between [0, 1]
    /// according to a zoom ratio.
    /// </summary>
    public interface INormalizedEllipse : IEllipse
    {
        /// <summary>
        /// Denormalize the current <see cref="INormalizedEllipse"/> to create a new <see cref="IAbsoluteEllipse"/> with the given width and height.
        /// </summary>
        /// <param name="width">The width to use to denormalize the current <see cref="INormalizedEllipse"/>.</param>
        /// <param name="height">The height to use to denormalize the current <see cref="INormalizedEllipse"/>.</param>
        /// <returns>The <see cref="IAbsoluteEllipse"/> corresponding to the current <see cref="INormalizedEllipse"/> denormalized with the given width and height.</returns>
        IAbsoluteEllipse Denormalize(int width, int height);
    }

    /// <summary>
    /// Describes an ellipse where the center is expressed with absolute x and y values.
    /// </summary>
    public interface IAbsoluteEllipse : IEllipse
    {
        /// <summary>
        /// Normalize the current <see cref="IAbsoluteEllipse"/> to create a new <see cref="INormalizedEllipse"/> with the given width and height.
        /// </summary>
        /// <param name="width">The width to use to normalize the current <see cref="IAbsoluteEllipse"/>.</param>
        /// <param name="height">The height to use to normalize the current <see cref="IAbsoluteEllipse"/>.</param>
        /// <returns>The <see cref="INormalizedEllipse"/> corresponding to the current <see cref="IAbsoluteEllipse"/> normalized with the given width and height.</returns>
        INormalizedEllipse Normalize(int width, int height);
    }
}

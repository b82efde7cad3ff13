namespace PelveNex.CorrectionEngine.Ellipse
{
    using System;
    using System.Windows;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    /// <summary>
    /// Center, two radii and a clockwise angle in radians (image coordinates, y down). Radius A
    /// lies along the angle and radius B a quarter turn clockwise from it: at angle 0 pointA is
    /// (Center.X + RadiusA, Center.Y) and pointB (Center.X, Center.Y + RadiusB). This is the frame
    /// the viewer tools use (the handle drag measures the angle of radius A from the X axis, the
    /// hit test divides the unrotated X by RadiusA) and that presets store as "AngleA".
    /// </summary>
    public abstract class EllipseBase : IEllipse
    {
        private double angle;

        protected EllipseBase(Point center, double radiusA, double radiusB, double angle)
        {
            Center = center;
            RadiusA = radiusA;
            RadiusB = radiusB;
            this.angle = angle;
        }

        public Point Center { get; set; }

        public double RadiusA { get; set; }

        public double RadiusB { get; set; }

        /// <summary>
        /// Virtual for shapes that keep their own copy (028's Pupil); the constructor sets the
        /// field, so no override runs before the derived constructor.
        /// </summary>
        public virtual double Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        public void GetPoints(out Point center, out Point pointA, out Point pointB)
        {
            double angle = Angle;
            GetPoints(ref angle, out center, out pointA, out pointB);
        }

        /// <summary>
        /// The points for the given angle instead of the ellipse's own; the angle is handed back
        /// brought into (-pi, pi].
        /// </summary>
        public void GetPoints(ref double angle, out Point center, out Point pointA, out Point pointB)
        {
            angle = Math.IEEERemainder(angle, 2 * Math.PI);
            if (angle <= -Math.PI)
            {
                angle += 2 * Math.PI;
            }

            var axisA = new Vector(Math.Cos(angle), Math.Sin(angle));
            var axisB = new Vector(-axisA.Y, axisA.X);
            center = Center;
            pointA = Center + axisA * RadiusA;
            pointB = Center + axisB * RadiusB;
        }

        /// <summary>
        /// count points on the outline, evenly spaced in the ellipse parameter, starting at pointA
        /// and going towards pointB.
        /// </summary>
        public Point[] Sample(int count)
        {
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException("count", count, "At least one point");
            }

            Point center, pointA, pointB;
            GetPoints(out center, out pointA, out pointB);
            Vector axisA = pointA - center;
            Vector axisB = pointB - center;

            var points = new Point[count];
            for (int i = 0; i < count; ++i)
            {
                double t = 2 * Math.PI * i / count;
                points[i] = center + axisA * Math.Cos(t) + axisB * Math.Sin(t);
            }

            return points;
        }

        /// <summary>
        /// The length that radii are divided by between absolute and normalized ellipses: the
        /// longest side, so one ratio keeps a circle round and radii within [0, 1].
        /// </summary>
        protected static double GetRadiusReference(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentOutOfRangeException(width <= 0 ? "width" : "height", "The image size must be positive");
            }

            return Math.Max(width, height);
        }
    }

    /// <summary>
    /// An ellipse in pixels of an image.
    /// </summary>
    public class AbsoluteEllipse : EllipseBase, IAbsoluteEllipse
    {
        public AbsoluteEllipse(Point center, double radiusA, double radiusB, double angle)
            : base(center, radiusA, radiusB, angle)
        {
        }

        /// <summary>
        /// Center divided by width and height, radii by the longest side, angle kept.
        /// </summary>
        public INormalizedEllipse Normalize(int width, int height)
        {
            double reference = GetRadiusReference(width, height);
            return new NormalizedEllipse(new Point(Center.X / width, Center.Y / height), RadiusA / reference, RadiusB / reference, Angle);
        }
    }

    /// <summary>
    /// An ellipse in [0, 1] coordinates of an image, as the settings store it.
    /// </summary>
    public class NormalizedEllipse : EllipseBase, INormalizedEllipse
    {
        public NormalizedEllipse(Point center, double radiusA, double radiusB, double angle)
            : base(center, radiusA, radiusB, angle)
        {
        }

        /// <summary>
        /// The inverse of AbsoluteEllipse.Normalize for the same size.
        /// </summary>
        public IAbsoluteEllipse Denormalize(int width, int height)
        {
            double reference = GetRadiusReference(width, height);
            return new AbsoluteEllipse(new Point(Center.X * width, Center.Y * height), RadiusA * reference, RadiusB * reference, Angle);
        }
    }
}

/*
 * Describes a pupil as a normalized ellipse with an id, an auto-detected flag and a darkness
 * value. IsAutoDetected is fixed at construction and is true only when the id starts with
 * "Detected". The second constructor copies any ellipse.
 */
namespace Solvanex.Correction.RedEyes
{
    using System.Windows;

    using PelveNex.CorrectionEngine.Interfaces.Ellipse;
    using PelveNex.CorrectionEngine.Ellipse;

    using PostSharp.Patterns.Contracts;

    public class Pupil : NormalizedEllipse, IPupil
    {
        public Pupil([Required] string id, Point center, double radiusA, double radiusB, double angle) : base(center, radiusA, radiusB, angle)
        {
            Id = id;
            IsAutoDetected = Id.StartsWith("Detected");
            Darkness = 0;

            // Angle is read from this field. Its setter writes both the field and base.Angle, so
            // the two stay equal after any later change.
            this.angle = angle;
        }

        public Pupil([Required] string id, [NotNull] INormalizedEllipse ellipse)
            : this(id, ellipse.Center, ellipse.RadiusA, ellipse.RadiusB, ellipse.Angle)
        {
            // A pupil rebuilt under a new id keeps its darkness.
            Darkness = (ellipse as IPupil)?.Darkness ?? 0;
        }

        public string Id { get; }

        public bool IsAutoDetected { get; }

        public double Darkness { get; set; }

        private double angle;

        public override double Angle
        {
            get
            {
                return this.angle;
            }

            set
            {
                angle = value;
                base.Angle = value;
            }
        }
    }
}

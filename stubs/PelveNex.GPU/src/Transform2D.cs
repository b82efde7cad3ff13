// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): a 2D affine
// transform. Each of Offset, Scale, Rotate and Transform returns a new transform that applies this
// one first and the given step after it, so a.Offset(v).Scale(s) moves by v, then scales by s.
namespace PelveNex.GPU
{
    using System;

    public class Transform2D
    {
        // x' = m11·x + m21·y + dx ; y' = m12·x + m22·y + dy
        private readonly double m11;
        private readonly double m12;
        private readonly double m21;
        private readonly double m22;
        private double dx;
        private double dy;

        /// <summary>
        /// The identity transform.
        /// </summary>
        public Transform2D()
            : this(1, 0, 0, 1, 0, 0)
        {
        }

        /// <summary>
        /// A translation by offset (a sprite drawn at that position).
        /// </summary>
        public Transform2D(Vector2D offset)
            : this(1, 0, 0, 1, offset.x, offset.y)
        {
        }

        /// <summary>
        /// A rotation about the origin.
        /// </summary>
        public Transform2D(Rotation2D rotation)
            : this(Math.Cos(rotation.Angle), Math.Sin(rotation.Angle), -Math.Sin(rotation.Angle), Math.Cos(rotation.Angle), 0, 0)
        {
        }

        private Transform2D(double m11, double m12, double m21, double m22, double dx, double dy)
        {
            this.m11 = m11;
            this.m12 = m12;
            this.m21 = m21;
            this.m22 = m22;
            this.dx = dx;
            this.dy = dy;
        }

        /// <summary>
        /// The offset applied after the linear part; setting it moves the transform in place.
        /// </summary>
        public Vector2D Translation
        {
            get { return new Vector2D((float)this.dx, (float)this.dy); }
            set
            {
                this.dx = value.x;
                this.dy = value.y;
            }
        }

        public Transform2D Offset(Vector2D offset)
        {
            return this.Transform(new Transform2D(offset));
        }

        public Transform2D Scale(float factor)
        {
            return this.Transform(new Transform2D(factor, 0, 0, factor, 0, 0));
        }

        public Transform2D Rotate(Rotation2D rotation)
        {
            double cos = Math.Cos(rotation.Angle);
            double sin = Math.Sin(rotation.Angle);
            return this.Transform(new Transform2D(cos, sin, -sin, cos, 0, 0));
        }

        /// <summary>
        /// Returns this transform followed by next.
        /// </summary>
        public Transform2D Transform(Transform2D next)
        {
            return new Transform2D(
                (this.m11 * next.m11) + (this.m12 * next.m21),
                (this.m11 * next.m12) + (this.m12 * next.m22),
                (this.m21 * next.m11) + (this.m22 * next.m21),
                (this.m21 * next.m12) + (this.m22 * next.m22),
                (this.dx * next.m11) + (this.dy * next.m21) + next.dx,
                (this.dx * next.m12) + (this.dy * next.m22) + next.dy);
        }

        internal Vector2D Apply(Vector2D point)
        {
            return new Vector2D(
                (float)((this.m11 * point.x) + (this.m21 * point.y) + this.dx),
                (float)((this.m12 * point.x) + (this.m22 * point.y) + this.dy));
        }
    }
}

// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): its 2D vector.
// Plain math on two floats; the vector is a reference type there (callers set Position.x on a
// rectangle's position in place).
namespace PelveNex.GPU
{
    using System;
    using System.Windows;

    public class Vector2D
    {
        public float x;

        public float y;

        public Vector2D()
        {
        }

        public Vector2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public Vector2D(Point point)
            : this((float)point.X, (float)point.Y)
        {
        }

        public Vector2D(Vector vector)
            : this((float)vector.X, (float)vector.Y)
        {
        }

        /// <summary>
        /// Returns this vector with both coordinates rounded to the nearest whole pixel.
        /// </summary>
        public Vector2D SnapToInt()
        {
            return new Vector2D((float)Math.Round(this.x), (float)Math.Round(this.y));
        }

        /// <summary>
        /// Returns this vector moved by offset.
        /// </summary>
        public Vector2D Offset(Vector2D offset)
        {
            return new Vector2D(this.x + offset.x, this.y + offset.y);
        }

        /// <summary>
        /// Returns this vector multiplied by factor on both axes.
        /// </summary>
        public Vector2D Scale(float factor)
        {
            return new Vector2D(this.x * factor, this.y * factor);
        }

        /// <summary>
        /// Returns this vector turned about the origin by the rotation (radians, from the x axis
        /// towards the y axis).
        /// </summary>
        public Vector2D Rotate(Rotation2D rotation)
        {
            double cos = Math.Cos(rotation.Angle);
            double sin = Math.Sin(rotation.Angle);
            return new Vector2D((float)((this.x * cos) - (this.y * sin)), (float)((this.x * sin) + (this.y * cos)));
        }

        /// <summary>
        /// Returns this point mapped through the transform.
        /// </summary>
        public Vector2D Transform(Transform2D transform)
        {
            return transform.Apply(this);
        }
    }
}

// Stand-in for the GPU/Direct3D context of 099_part (PelveNex.GpuContext, C++/CLI): a 2D rotation
// by an angle in radians.
namespace PelveNex.GPU
{
    using System;

    public class Rotation2D
    {
        public Rotation2D(float angle)
        {
            this.Angle = angle;
        }

        /// <summary>
        /// The angle in radians.
        /// </summary>
        public float Angle { get; }

        public static float Deg2Rad(float degrees)
        {
            return (float)(degrees * Math.PI / 180.0);
        }
    }
}

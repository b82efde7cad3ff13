/*
 * A mask given by a center point and a radius, immutable after construction, with
 * PointMaskConverter registered as its TypeConverter.
 */
using System.ComponentModel;
using System.Drawing;

namespace PelveNex.CorrectionEngine.Settings.Local
{
    /// <summary>
    /// Point mask structure.
    /// </summary>
    [TypeConverter(typeof(PointMaskConverter))]
    public class PointMask : IMask
    {
        /// <summary>
        /// Always Point; the collection converter writes this name and reads it back to choose
        /// PointMaskConverter.
        /// </summary>
        public MaskType Type
        {
            get
            {
                return MaskType.Point;
            }
        }

        public PointF Center
        {
            get;
            private set;
        }

        public float Radius
        {
            get;
            private set;
        }

        /// <summary>
        /// No checks are made, so any float is stored as given.
        /// </summary>
        public PointMask(PointF center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }
}

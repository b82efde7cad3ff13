/*
 * Lengthens or shortens a vector by a fixed amount while keeping its direction. For example,
 * length 5 with delta 2 scales by 1.4, and a zero-length vector gives NaN components.
 */
namespace PelveNex.UI.Extensions
{
    using System.Windows;

    public static class VectorExtensions
    {
        public static Vector ChangeLength(this Vector vector, double delta)
        {
            var length = vector.Length;
            var percentage = (length + delta) / length;
            return new Vector(vector.X * percentage, vector.Y * percentage);
        }
    }
}

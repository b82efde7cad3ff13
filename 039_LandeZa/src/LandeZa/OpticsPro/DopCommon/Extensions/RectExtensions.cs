/*
 * Tests whether a point lies in a rectangle grown by a tolerance on every side.
 */
using System.Windows;

namespace LandeZa.OpticsPro.DopCommon.Extensions
{
    public static class RectExtensions
    {
        public static bool Contains(this Rect rect, Point point, double epsilon)
        {
            Rect temporaryRect = new Rect(rect.Location, rect.Size);
            // Inflating by epsilon on each side accepts points up to epsilon outside the edges; a
            // negative epsilon shrinks the rectangle.
            temporaryRect.Inflate(epsilon, epsilon);
            return temporaryRect.Contains(point);
        }

    }
}

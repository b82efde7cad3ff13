/*
 * Compares point arrays element by element within a tolerance, so that arrays of points can serve
 * as keys in hashed collections.
 */
using System.Collections.Generic;
using System.Windows;
using PelveNex;
using PelveNex.Extensions;

namespace LandeZa.OpticsPro.DopCommon.Comparers
{
    public class PointsCollectionEqualityComparer : SingletonProviderBase<PointsCollectionEqualityComparer>, IEqualityComparer<Point[]>
    {
        public bool Equals(Point[] x, Point[] y)
        {
            // Arrays of different lengths are never equal; this also keeps the index loop below
            // within y's bounds.
            if (x.Length != y.Length)
            {
                return false;
            }

            for (int i = 0; i < x.Length; i++)
            {
                // Each pair is tested with IsDifferentThan at a tolerance of 0.0001. The first
                // differing pair ends the check.
                if (x[i].IsDifferentThan(y[i], 0.0001))
                {
                    return false;
                }
            }

            return true;
        }

        public int GetHashCode(Point[] obj)
        {
            // The hash is seeded with the length and folds in each point as result*31 + hash. A
            // one-point array gives 1*31 + that point's hash.
            int result = obj.Length;
            foreach (Point point in obj)
            {
                result = result * 31 + point.GetHashCode();
            }
            return result;
        }
    }
}

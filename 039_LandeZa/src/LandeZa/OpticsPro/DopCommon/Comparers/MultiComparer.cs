/*
 * Chains comparers into one. The first comparer that finds a difference decides the order, and
 * later ones only break ties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LandeZa.OpticsPro.DopCommon.Comparers
{
    public class MultiComparer : IComparer
    {
        private readonly IList<IComparer> comparers;

        public MultiComparer(params IComparer[] comparers)
        {
            // The params array is copied into a list, so AddComparer can append comparers after
            // construction.
            this.comparers = new List<IComparer>(comparers);
        }

        public void AddComparer(IComparer comparer)
        {
            if (comparer == null)
            {
                throw new ArgumentNullException("comparer");
            }
            comparers.Add(comparer);
        }

        public int Compare(object x, object y)
        {
            // Select is lazy, so comparers after the first non-zero result are not called. If
            // every comparer returns 0, or there are none, FirstOrDefault yields 0 (equal).
            return comparers.Select(comparer => comparer.Compare(x, y))
                            .FirstOrDefault(compareResult => compareResult != 0);
        }
    }
}

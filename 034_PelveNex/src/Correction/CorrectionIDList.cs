/*
 * Keeps a list of CorrectionID values in which the FullList instance stands for every ID.
 * Contains, ContainsAny and Equals detect it by reference and treat it as all IDs, with Equals
 * comparing it through FullListDetails. Subtraction and cloning return new lists and leave the
 * source unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelveNex.Correction
{
	public class CorrectionIDList : List<CorrectionID>, ICloneable
	{
		public static readonly CorrectionIDList EmptyList = new CorrectionIDList();
		/// <summary>
		/// Compared by reference, so Contains answers true for this instance whatever it holds.
		/// </summary>
		public static readonly CorrectionIDList FullList = new CorrectionIDList();
		public static readonly CorrectionIDList FullListDetails = new CorrectionIDList();

		/// <summary>
		/// Remove from 'this' the range of items present in i_rem.
		/// </summary>
		public CorrectionIDList SubstractRange(CorrectionIDList i_rem)
		{
			CorrectionIDList l_new = new CorrectionIDList();
			l_new.AddRange(this);
			foreach (CorrectionID l_id in i_rem)
			{
				// Remove drops only the first match, so a duplicate here survives unless i_rem
				// repeats it; IDs not present are ignored.
				l_new.Remove(l_id);
			}
			return l_new;
		}

		/// <summary>
		/// Hides List.Contains rather than overriding it, so a call through a
		/// List&lt;CorrectionID&gt; reference skips the FullList check.
		/// </summary>
		public new bool Contains(CorrectionID i_id)
		{
			if (this == FullList)
			{
				return true;
			}
			return base.Contains(i_id);
		}

		public bool ContainsAny(CorrectionIDList i_cmp)
		{
			if (this == FullList)
			{
				return true;
			}

			foreach(CorrectionID l_id in i_cmp)
			{
				if (this.Contains(l_id))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Equality check. FullList is equal to LIst with all items
		/// </summary>
		public override bool Equals(object obj)
		{
			if (base.Equals(obj))
			{
				return true;
			}

			CorrectionIDList ids = obj as CorrectionIDList;
			if (ids == null)
			{
				return false;
			}

			CorrectionIDList myids = this, otherids = ids;
			if (otherids == FullList)
			{
				if (myids == FullList)
				{
					return true;
				}

				// FullList on one side is compared by the contents of FullListDetails.
				otherids = FullListDetails;
			}
			else if (myids == FullList)
			{
				myids = FullListDetails;
			}

			if (otherids.Count != myids.Count)
			{
				return false;
			}

			// Order matters: [a,b] and [b,a] pass the count check but differ at the first element.
			List<CorrectionID>.Enumerator l_e1 = myids.GetEnumerator();
			List<CorrectionID>.Enumerator l_e2 = otherids.GetEnumerator();

			while (l_e1.MoveNext())
			{
				if (!l_e2.MoveNext())
				{
					return false;
				}
				if (!object.Equals(l_e1.Current, l_e2.Current))
				{
					return false;
				}
			}

			return true;
		}

        public override int GetHashCode()
        {
            int hash = 0;
            foreach (CorrectionID id in this)
            {
                // XOR ignores order and cancels pairs, so [a,a] hashes like an empty list.
                hash ^= id.GetHashCode();
            }

            return hash;
        }

        public object Clone()
        {
            CorrectionIDList l_new = new CorrectionIDList();
            l_new.AddRange(this);
            return l_new;
        }
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using PelveNex.Interop;

namespace LandeZa.OpticsPro.DopCommon.Comparers
{
    /// <summary>
    /// Sorts items on one value as Explorer sorts names: numbers inside text compare by value, so
    /// "img2" comes before "img10". The value is a property read by name (the sorters' field names,
    /// e.g. "Name" or "CreationDate") or a selector; text compares naturally, other values by their
    /// own order. Descending reverses the result. Used as a list view's CustomSort.
    /// </summary>
    public class NaturalSortComparer<T> : IComparer, IComparer<T>
    {
        private readonly Func<T, object> valueSelector;
        private readonly ListSortDirection direction;

        public NaturalSortComparer(string propertyName, ListSortDirection direction)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            // Looked up on each item's own type, so a property that only a derived type holds is
            // found too; an item without it sorts as a null value. A dotted path (the sorters of
            // an item's child view model, e.g. "RatingViewModel.Rating") is followed step by step.
            valueSelector = item =>
            {
                object value = item;
                foreach (var name in propertyName.Split('.'))
                {
                    var property = value == null ? null : value.GetType().GetProperty(name);
                    value = property == null ? null : property.GetValue(value, null);
                }
                return value;
            };
            this.direction = direction;
        }

        public NaturalSortComparer(Func<T, string> selector, ListSortDirection direction)
        {
            if (selector == null)
            {
                throw new ArgumentNullException("selector");
            }

            valueSelector = item => selector(item);
            this.direction = direction;
        }

        public int Compare(T x, T y)
        {
            int result = CompareValues(valueSelector(x), valueSelector(y));
            return direction == ListSortDirection.Descending ? -result : result;
        }

        int IComparer.Compare(object x, object y)
        {
            return Compare((T)x, (T)y);
        }

        private static int CompareValues(object x, object y)
        {
            var textX = x as string;
            var textY = y as string;
            if (textX != null || textY != null)
            {
                return Shlwapi.StrCmpLogicalW(textX, textY);
            }

            // Null values come first.
            return Comparer.Default.Compare(x, y);
        }
    }
}

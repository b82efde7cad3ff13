/*
 * Sorts a collection in place by bubble sort. Each pass swaps adjacent out-of-order pairs until a
 * pass makes no swap, so equal items keep their order. For example, [3,1,2] becomes [1,2,3] after
 * one pass, and a second pass with no swaps ends the loop.
 */
using System;
using System.Collections.ObjectModel;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem
{
    public static class ObservableCollectionExtensions
    {
        public static void BubbleSort<T>(this Collection<T> o) where T : IComparable<T>
        {            
            bool swapped;
            do
            {
                swapped = false;
                for (int i = 0; i < o.Count - 1; i++)
                {
                    if (o[i].CompareTo(o[i + 1]) > 0)
                    {
                        T temp = o[i + 1];
                        o[i + 1] = o[i];
                        o[i] = temp;
                        swapped = true;
                    }
                }
            } while (swapped);
        }
    }
}

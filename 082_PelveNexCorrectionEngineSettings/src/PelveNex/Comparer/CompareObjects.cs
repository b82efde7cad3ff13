/*
 * Compares two object graphs recursively. Compare clears a shared reference set and calls
 * CompareCore, which settles nulls, type mismatches and simple values itself. Dictionaries go to
 * CompareDictionaries, other enumerables to CompareSequences, and other objects are walked through
 * their public fields and properties. Each of these paths recurses back into CompareCore, and the
 * set persists for the whole call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PelveNex.Comparer
{
    /// <summary>
    /// Deep comparison of two objects: primitives and strings by value, dictionaries by key,
    /// sequences element by element, other objects by their public fields and readable properties.
    /// </summary>
    public class CompareObjects
    {
        /// <summary>
        /// Reference objects already entered during the current Compare call, matched by identity
        /// so that types overriding Equals still stop cycles.
        /// </summary>
        private readonly HashSet<object> visited = new HashSet<object>(new ReferenceComparer());

        /// <summary>
        /// True when both objects hold the same values. Objects already being compared further up
        /// (cycles) count as equal.
        /// </summary>
        public bool Compare(object object1, object object2)
        {
            lock (this.visited)
            {
                // Clearing the set makes each top-level comparison start fresh; the lock keeps two
                // threads from sharing one instance's set.
                this.visited.Clear();
                return this.CompareCore(object1, object2);
            }
        }

        private bool CompareCore(object object1, object object2)
        {
            if (ReferenceEquals(object1, object2))
            {
                return true;
            }

            if (object1 == null || object2 == null)
            {
                return false;
            }

            var type = object1.GetType();
            // Runtime types must match exactly, so a List<int> and an int[] holding the same items
            // are unequal.
            if (type != object2.GetType())
            {
                return false;
            }

            if (type.IsPrimitive || type.IsEnum || object1 is string || object1 is decimal || object1 is DateTime || object1 is Guid)
            {
                return object1.Equals(object2);
            }

            // Only object1 is tracked; any later meeting of it returns true without looking at its
            // partner, which ends cycles. Value types are skipped because boxing gives a new
            // reference each time.
            if (!type.IsValueType && !this.visited.Add(object1))
            {
                return true;
            }

            var dictionary1 = object1 as IDictionary;
            if (dictionary1 != null)
            {
                // Dictionaries are tested before IEnumerable because they are enumerable too and
                // would otherwise be compared by entry order.
                return this.CompareDictionaries(dictionary1, (IDictionary)object2);
            }

            var enumerable1 = object1 as IEnumerable;
            if (enumerable1 != null)
            {
                return this.CompareSequences(enumerable1, (IEnumerable)object2);
            }

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!this.CompareCore(field.GetValue(object1), field.GetValue(object2)))
                {
                    return false;
                }
            }

            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Write-only and indexer properties are skipped, since they cannot be read without
                // arguments.
                if (!property.CanRead || property.GetIndexParameters().Length != 0)
                {
                    continue;
                }

                if (!this.CompareCore(property.GetValue(object1, null), property.GetValue(object2, null)))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CompareDictionaries(IDictionary dictionary1, IDictionary dictionary2)
        {
            // Equal counts, plus every key of the first found in the second with an equal value,
            // mean the key sets match.
            if (dictionary1.Count != dictionary2.Count)
            {
                return false;
            }

            foreach (DictionaryEntry entry in dictionary1)
            {
                if (!dictionary2.Contains(entry.Key) || !this.CompareCore(entry.Value, dictionary2[entry.Key]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CompareSequences(IEnumerable sequence1, IEnumerable sequence2)
        {
            var enumerator1 = sequence1.GetEnumerator();
            var enumerator2 = sequence2.GetEnumerator();
            while (true)
            {
                var hasNext1 = enumerator1.MoveNext();
                var hasNext2 = enumerator2.MoveNext();
                // Different lengths show when one enumerator runs out first: [1, 2] against [1, 2,
                // 3] fails on the third MoveNext.
                if (hasNext1 != hasNext2)
                {
                    return false;
                }

                if (!hasNext1)
                {
                    return true;
                }

                if (!this.CompareCore(enumerator1.Current, enumerator2.Current))
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Identity equality for the visited set; RuntimeHelpers.GetHashCode ignores any overridden
        /// GetHashCode.
        /// </summary>
        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}

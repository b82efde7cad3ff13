/*
 * Reduces a settings value tree to a single long, recursing through nested arrays and dictionaries
 * down to strings, booleans and other value types; any other type throws NotSupportedException.
 * Array elements are combined in order with an XOR-then-multiply loop. Dictionary entries are
 * summed, so entry order does not change a dictionary's hash. An optional key list limits which
 * dictionary keys count, at every nesting level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PostSharp.Patterns.Contracts;

using PelveNex.Extensions;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings
{
    public static class CorrectionSettingsHash
    {
        public static long GetUniqueId(object sourceObj)
        {
            return GetUniqueId(sourceObj, null);
        }

        public static long GetUniqueId(object sourceObj, IEnumerable<string> keysTohash)
        {
            // The generic dictionary test comes before the non-generic one, so a type implementing
            // both takes the IDictionary<string, object> path. A null value matches none of the
            // tests and throws a NullReferenceException at GetType.
            if (sourceObj is Array)
            {
                return GetUniqueId((Array)sourceObj, keysTohash);
            }
            else if (sourceObj is IDictionary<string, object>)
            {
                return GetUniqueId((IDictionary<string, object>)sourceObj, keysTohash);
            }
            else if (sourceObj is IDictionary)
            {
                return GetUniqueId((IDictionary)sourceObj, keysTohash);
            }
            else if (sourceObj is string)
            {
                return GetHash(sourceObj);
            }
            else if (sourceObj is bool)
            {
                return (bool)sourceObj ? long.MaxValue : 0;
            }
            else if (sourceObj.GetType().IsValueType)
            {
                return GetHash(Convert.ToDouble(sourceObj));
            }
            else
            {
                throw new NotSupportedException("Non supported type");
            }
        }

        private static long GetUniqueId(Array array, IEnumerable<string> keysTohash)
        {
            long hash = 0;

            var nbElt = array.Length;

            if (nbElt > 0)
            {
                // FNV-1a hash offset basis
                hash = unchecked((long)0xCBF29CE484222325);

                for (var i = 0; i < nbElt; ++i)
                {
                    hash ^= GetUniqueId(array.GetValue(i), keysTohash);
                    hash *= 0x00000100000001B3;
                }
            }

            return hash;
        }

        private static long GetUniqueId(IDictionary<string, object> dict, IEnumerable<string> keysTohash)
        {
            long hash = 0;

            foreach (var key in FilterKeys(dict.Keys, keysTohash))
            {
                // Each entry adds its key hash XOR'd with its value hash. For example {"a": true}
                // gives GetHash("a") ^ long.MaxValue, and an empty or fully filtered dictionary
                // gives 0.
                hash += (GetHash(key) ^ GetUniqueId(dict[key], keysTohash));
            }

            return hash;
        }

        private static long GetUniqueId(IDictionary dict, IEnumerable<string> keysTohash)
        {
            long hash = 0;

            foreach (var key in FilterKeys(dict.Keys.Cast<string>(), keysTohash))
            {
                hash += (GetHash(key) ^ GetUniqueId(dict[key], keysTohash));
            }

            return hash;
        }

        private static int GetHash(object @object)
        {
            return @object.GetHashCode();
        }

        private static IEnumerable<string> FilterKeys(IEnumerable<string> keys, IEnumerable<string> keysTohash)
        {
            return keysTohash == null ? keys : keys.Intersect(keysTohash);
        }
    }
}

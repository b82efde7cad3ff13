/*
 * Presents the feedback values of a target output as a read-only dictionary, merging the Process
 * and Prepare dictionaries of every entry in the output's FeedbackValues into one lookup. Reads
 * lock on that FeedbackValues collection while scanning it. Only TryGetValue, ContainsKey, Keys
 * and the indexer getter work; every other member, including Count, IsReadOnly and enumeration,
 * throws NotSupportedException, so callers cannot use foreach or LINQ over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LandeZa.OpticsPro.Preview {
    public class MultiscaleDictionary : IDictionary<string, object> {
        private readonly TargetOutput output;

        /// <summary>
        /// A null output is rejected here, so every later read can use it without checking.
        /// </summary>
        internal MultiscaleDictionary(TargetOutput output) {
            if (output==null) {
                throw new ArgumentNullException(nameof(output));
            }

            this.output = output;
        }

        public bool TryGetValue(string key, out object value) {
            lock (output.FeedbackValues) {
                // Entries are scanned in ascending key order and, within one entry, Process before
                // Prepare; the first hit wins. If keys 0 and 2 both hold a value under the name,
                // the entry at 0 supplies it, and its Process value hides its Prepare value.
                foreach (TargetOutput.PrepareProcessPair pair in output.FeedbackValues.OrderBy(t => t.Key).Select(t => t.Value)) {
                    if (pair.Process != null && pair.Process.TryGetValue(key, out value)) {
                        return true;
                    }

                    if (pair.Prepare != null && pair.Prepare.TryGetValue(key, out value)) {
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Checks the same dictionaries as TryGetValue; scan order does not matter here because
        /// only the presence of the key is reported.
        /// </summary>
        public bool ContainsKey(string key) {
            lock (output.FeedbackValues) {
                foreach (TargetOutput.PrepareProcessPair pair in output.FeedbackValues.OrderBy(t => t.Key).Select(t => t.Value)) {
                    if (pair.Process != null) {
                        if (pair.Process.ContainsKey(key)) {
                            return true;
                        }
                    }
                    if (pair.Prepare != null) {
                        if (pair.Prepare.ContainsKey(key)) {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void Add(string key, object value) {
            throw new NotSupportedException();
        }

        public ICollection<string> Keys {
            get {
                // Each read builds a new set under the lock, so the caller gets a snapshot that
                // later feedback updates do not change, and a name present in several entries
                // appears once.
                var keys = new HashSet<string>();
                lock (output.FeedbackValues) {
                    foreach (TargetOutput.PrepareProcessPair pair in output.FeedbackValues.Values) {
                        if (pair.Process!=null) {
                            foreach (var key in pair.Process.Keys) {
                                keys.Add(key);
                            }
                        }
                        if (pair.Prepare!=null) {
                            foreach (var key in pair.Prepare.Keys) {
                                keys.Add(key);
                            }
                        }
                    }
                }
                return keys;
            }
        }

        public bool Remove(string key) {
            throw new NotSupportedException();
        }

        public ICollection<object> Values {
            get { throw new NotSupportedException(); }
        }

        public object this[string key] {
            get {
                object value;
                // Unlike TryGetValue, a missing name throws KeyNotFoundException carrying the
                // name.
                if (!this.TryGetValue(key, out value)) {
                    throw new KeyNotFoundException(key);
                }
                return value;
            }
            set { throw new NotSupportedException(); }
        }

        public void Add(KeyValuePair<string, object> item) {
            throw new NotSupportedException();
        }

        public void Clear() {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<string, object> item) {
            throw new NotSupportedException();
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) {
            throw new NotSupportedException();
        }

        public int Count {
            get { throw new NotSupportedException(); }
        }

        public bool IsReadOnly {
            get { throw new NotSupportedException(); }
        }

        public bool Remove(KeyValuePair<string, object> item) {
            throw new NotSupportedException();
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() {
            throw new NotSupportedException();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            throw new NotSupportedException();
        }
    }
}

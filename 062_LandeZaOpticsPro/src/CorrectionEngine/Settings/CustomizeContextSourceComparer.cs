using System.Collections.Generic;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings {
    /// <summary>
    /// Provides a default comparer for <see cref="ICustomizeContextSource"/>.
    /// </summary>
    internal class CustomizeContextSourceComparer : IEqualityComparer<ICustomizeContextSource> {
        #region Methods

        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">The first <see cref="ICustomizeContextSource"/> to compare.</param>
        /// <param name="y">The second <see cref="ICustomizeContextSource"/> to compare.</param>
        /// <returns><c>true</c> if the specified objects are equal; otherwise <c>false</c></returns>
        public bool Equals(ICustomizeContextSource x, ICustomizeContextSource y) {
            // Compares by reference. A null x or y throws.
            return x.SourceSettings == y.SourceSettings && x.AssociatedItem == y.AssociatedItem;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
        /// <param name="obj">The <see cref="ICustomizeContextSource"/> for which a hash code is to be returned.</param>
        /// <returns>
        /// A hash code for the specified object.
        /// </returns>
        public int GetHashCode(ICustomizeContextSource obj) {
            // Must agree with Equals: the hash is built from the same two references.
            return new { obj.SourceSettings, obj.AssociatedItem }.GetHashCode();
        }

        #endregion Methods
    }
}

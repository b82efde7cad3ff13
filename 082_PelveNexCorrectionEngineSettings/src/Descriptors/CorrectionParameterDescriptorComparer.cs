/*
 * Compares descriptors by identity. Neither descriptor class overrides Equals, so x.Equals(y) is
 * reference equality, and the hash is the matching identity hash; two descriptors built from one
 * property count as different.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PelveNex.CorrectionEngine.Settings.Descriptors
{

    class CorrectionParameterDescriptorComparer : IEqualityComparer<CorrectionParameterDescriptor>
    {

        public bool Equals(CorrectionParameterDescriptor x, CorrectionParameterDescriptor y)
        {
            return x.ComponentType == y.ComponentType && x.Equals(y);
        }

        public int GetHashCode(CorrectionParameterDescriptor obj)
        {
            return RuntimeHelpers.GetHashCode(obj);
        }

    }

}

/*
 * Declares an attribute that carries no data and can be applied to any target by default.
 */
using System;

namespace Solvanex.Correction.Common.Analytics
{
    public class AnalyticsActivationAttribute : Attribute
    {
        # region Constructor

        public AnalyticsActivationAttribute()
        {
        }
        # endregion

    }
}

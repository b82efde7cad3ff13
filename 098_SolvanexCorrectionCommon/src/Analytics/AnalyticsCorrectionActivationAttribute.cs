/*
 * Parameterless marker attribute; CorrectionsAnalyticsHelper reports each tagged parameter that
 * has a value under its own AppKitKey.
 */
using System;

namespace Solvanex.Correction.Common.Analytics
{
    public class AnalyticsCorrectionActivationAttribute : Attribute
    {
        public AnalyticsCorrectionActivationAttribute()
        {
        }
    }
}

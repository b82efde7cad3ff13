using System;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Horizon
{
    /// <summary>
    /// Tags a correction class with the palette group (CorrectionType) its palette belongs to, the
    /// same group its plug-in reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class CorrectionAttribute : Attribute
    {
        public CorrectionAttribute(CorrectionType correctionType)
        {
            this.CorrectionType = correctionType;
        }

        public CorrectionType CorrectionType { get; private set; }
    }
}

using System;
using PelveNex.CorrectionEngine.Metadata;
using PelveNex.Profiles;

namespace LandeZa.OpticsPro.OctopusClient
{
    /// <summary>
    /// A camera body of the modules list as the bodies page shows it (as OneLensInfo for the
    /// lenses): its brand and name, its modules (BodyInfos) and whether the user picked it. Bodies
    /// sort by brand, then name.
    /// </summary>
    public class OneBodyInfo : IComparable<OneBodyInfo>
    {
        public OneBodyInfo(BodyInfos bodyInfos)
        {
            if (bodyInfos == null)
                throw new ArgumentNullException("bodyInfos");

            this.BodyInfos = bodyInfos;
            this.IsSelected = false;
        }

        public BodyInfos BodyInfos { get; private set; }

        public BodyType Type { get { return (BodyType)this.BodyInfos.Type; } }

        public string BrandName { get { return this.BodyInfos.Brand; } }

        public string BodyName { get { return this.BodyInfos.Name; } }

        /// <summary>
        /// Brand and name, e.g. "Brand Model", the column header of the modules page.
        /// </summary>
        public string Fullname { get { return this.BrandName + " " + this.BodyName; } }

        /// <summary>
        /// Nullable as OneLensInfo.IsSelected: callers test for == true.
        /// </summary>
        public bool? IsSelected { get; set; }

        public int CompareTo(OneBodyInfo other)
        {
            if (other == null)
                return 1;

            int byBrand = string.Compare(this.BrandName, other.BrandName, StringComparison.CurrentCultureIgnoreCase);
            return byBrand != 0 ? byBrand : string.Compare(this.BodyName, other.BodyName, StringComparison.CurrentCultureIgnoreCase);
        }

        public override string ToString()
        {
            return this.BodyName;
        }
    }
}

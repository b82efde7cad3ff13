/*
 * Collects the cafs of one body. The body fields are read from the single module passed at
 * construction, and every module of that body is added through Add as a CafInfos.
 */
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Calibration;

namespace PelveNex.Profiles
{
    public class BodyInfos
    {
        /// <summary>
        /// This is the module that created the body. Brand, Identifier, Name and Type all read from
        /// it, so they match that first module.
        /// </summary>
        private readonly IModuleInfos moduleInfos;
        private readonly List<CafInfos> cafsInfos = new List<CafInfos>();

        internal BodyInfos(IModuleInfos moduleInfos)
        {
            this.moduleInfos = moduleInfos;
        }

        #region Accessors

        public string Brand
        {
            get { return moduleInfos.BodyBrand; }
        }

        public string Identifier
        {
            get { return moduleInfos.BodyIdentifier; }
        }

        public string Name
        {
            get { return moduleInfos.BodyName; }
        }

        public int Type
        {
            get { return moduleInfos.BodyType; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so cafs added later show up in an enumeration already
        /// handed out.
        /// </summary>
        public IEnumerable<CafInfos> CafsInfos
        {
            get { return cafsInfos; }
        }

        #endregion

        /// <summary>
        /// There is no duplicate check, so adding the same CafInfos twice lists it twice.
        /// </summary>
        public void Add(CafInfos cafInfos)
        {
            cafsInfos.Add(cafInfos);
        }
    }
}

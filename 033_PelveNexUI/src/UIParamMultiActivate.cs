/*
 * Activation parameter that stands for a list of sub-activations. Reading combines their values,
 * and writing sets each available one inside a single complex operation. It contributes no
 * properties of its own.
 */
using System.Collections.Generic;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// Params that handle commun activation property to disable all at once
    /// </summary>
    public class UIParamMultiActivate : UIParamActivate
    {
        #region members
        protected List<UIParamActivate> m_lstSubParams = null;
        #endregion

        public UIParamMultiActivate(UIParamToCorrPropertyMapper i_mapper, string i_strRoot, List<UIParamActivate> i_lstParams)
            : base(i_strRoot, i_mapper)
        {
            m_lstSubParams = i_lstParams;
        }

        #region Overriden Methods

        /// <summary>
        /// Available when at least one sub-parameter is available.
        /// </summary>
        public override bool Available
        {
            get
            {
                foreach(UIParamActivate prmActivate in m_lstSubParams)
                {
                    if(prmActivate != null && prmActivate.Available)
                        return true;
                }
                return false;
            }
        }

        public override bool? BoolValue
        {
            get { return GetCommonValue(); }
            set { SetCommonValue(value, false); }
        }

        #region IUIParams

        /// <summary>
        /// Returns false, so this aggregate never copies properties itself.
        /// </summary>
        public override bool AffectProperties(PropertySource i_src, ref PropertySource o_dest)
        {
            return false;
        }

        public override bool ExtractProperties(PropertySource i_dest)
        {
            return false;
        }
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Any true value wins at once; otherwise any null gives null, else false. For example,
        /// [false, null, false] gives null, [null, true] gives true, and an empty list gives false.
        /// </summary>
        public bool? GetCommonValue()
        {
            bool? common = false;
            foreach (UIParamActivate prmActivate in m_lstSubParams)
            {
                bool? val = prmActivate.BoolValue;
                if (val == null)
                    common = null;
                else if (((bool)val) == true)
                    return true;
            }
            return common;
        }

        public void SetCommonValue(bool? i_bVal, bool i_bTracking)
        {
            // Groups all sub-changes into one operation, closed by the single pop below.
            // Unavailable sub-parameters are skipped, and each set passes false for cycle end.
            m_mapper.PushComplexOps(this, i_bTracking);
            foreach (UIParamActivate prmActivate in m_lstSubParams)
            {
                if (prmActivate.Available)
                    prmActivate.SetBoolValue(i_bVal, false, i_bTracking);
            }
            m_mapper.PopPropertyValue(i_bTracking);
        }

        #endregion
    }
}

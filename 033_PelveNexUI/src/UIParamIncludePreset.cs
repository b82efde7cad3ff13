using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// Params that handle activation property and when activated include parameters to simplify usage
    /// </summary>
    public class UIParamIncludePreset : UIParamActivate
    {
        #region Constructors
        public UIParamIncludePreset(string i_strRoot, UIParamToCorrPropertyMapper i_mapper)
            : base(i_strRoot, i_mapper)
        {
            // Replaces the ".Active" id set by the base constructor, so this flag reads and writes
            // root.Included instead.
            m_idValue = i_strRoot + ".Included";
        }
        #endregion

        #region Properties
        public override bool? BoolValue
        {
            get
            {
                return base.BoolValue;
            }
            // Always written as a tracking change.
            set
            {
                SetBoolValue(value, true, true);
            }
        }
        #endregion

    }
}

/*
 * Boolean parameter bound to the '<root>.Active' property that also carries its include-preset
 * parameter along: updates are forwarded to it, and its known property ids are merged into this
 * one's.
 */
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// Params that handle activation property and when activated include parameters to simplify usage
    /// </summary>
    public class UIParamActivate : UIParamBool
    {
        public UIParamActivate(string i_strRoot, UIParamToCorrPropertyMapper i_mapper)
            : base(i_mapper, i_strRoot + ".Active")
        {
        }

        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);
            // The include-preset link is optional, so notifications go to it only when it is set.
            if (m_prmIncludePreset != null)
                m_prmIncludePreset.PropertiesUpdated(pSelectionChanged);
        }

        public override void RegisterKnownProperties()
        {
            base.RegisterKnownProperties();
            RegisterDependencyProperties(m_prmIncludePreset);
        }
    }
}

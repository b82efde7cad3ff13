using System;
using System.Linq;
using System.Text;
using System.ComponentModel;

using PelveNex.PropertySources;

namespace PelveNex.UI
{
    /// <summary>
    /// Class deriving from UIParamValue that handles two properties: one for the value and another for the Auto. 
    /// </summary>
    public class UIParamsValueAuto : UIParamsValue
    {
        #region param management

        /// <summary>
        /// String constructor with value, auto and autovalue.
        /// When the Auto is true then the value is m_idAutoValue
        /// </summary>
        public UIParamsValueAuto(UIParamToCorrPropertyMapper i_mapper, string i_idValue, string i_idAuto, string i_idAutoValue, PropertyType i_type)
            : base(i_mapper, i_idValue, i_type)
        {
            // The Auto flag and the auto value live in separate properties; the value property
            // itself comes from the base class.
            m_idAuto = i_idAuto;
            m_idAutoValue = i_idAutoValue;
            // A null fixed value means the auto value is read from the m_idAutoValue property
            // instead.
            m_objAutoVal = null;
        }


        /// <summary>
        /// String constructor with value, auto and fixed autovalue.
        /// When the Auto is true then the value is the fixed value
        /// </summary>
        public UIParamsValueAuto(UIParamToCorrPropertyMapper i_mapper, string i_idValue, string i_idAuto, Object i_AutoVal, PropertyType i_type)
            : base(i_mapper, i_idValue, i_type)
        {
            m_idAuto = i_idAuto;
            // A null source id means the fixed object is the only auto value used.
            m_idAutoValue = null;
            m_objAutoVal = i_AutoVal;
        }
        #endregion

        #region overrides

        /// <summary>
        /// Value of the Auto
        /// </summary>
        public virtual Nullable<bool> Auto
        {
            get
            {
                // An empty or missing flag reads as false (manual), while an undetermined flag
                // (mixed selection) reads as null.
                PropertyValue v = m_mapper.GetProperty(this, m_idAuto);
                if (v == null || v == PropertyValue.Empty)
                {
                    return false;
                }
                else if (v == PropertyValue.Undetermined)
                {
                    return null;
                }
                bool bVal = false;
                try
                {
                    // Values that do not cast to bool fall back to parsing their text, so "True"
                    // or "False" still work; other text throws FormatException out of the getter.
                    bVal = (bool)v;
                }
                // thrown when the value is not bool
                catch (InvalidCastException)
                {
                    if (v != null)
                    {
                        string s = v.ToString();
                        return bool.Parse(s);
                    }
                    else
                        throw;
                }
                catch (Exception e)
                {
                    // Any other failure reads as manual instead of reaching the binding.
                    string s1 = e.Message;
                    return false;
                }
                return bVal;
            }
            set
            {
                // Only a true value counts as switching to auto; null writes Undetermined
                // without touching the value property.
                bool bValueAuto = false;
                Property pProp = new Property(m_idAuto, PropertyType.BOOL);
                if (value == null)
                {
                    pProp.Value = PropertyValue.Undetermined;
                }
                else
                {
                    // Only true pushes the auto value; turning Auto off keeps the manual value.
                    pProp.Value = (PropertyValue)((bool)value);
                    bValueAuto = (bool)value;
                }
                // This push opens the outer cycle, and every push below nests inside it, so the
                // mapper runs one update and one cycle end for the whole change.
                m_mapper.PushPropertyValue(this, m_idAuto, PropertyType.BOOL, pProp.Value, false, false);
                if (bValueAuto == true)
                {
                    if (m_objAutoVal != null)
                    {
                        Property pValue = null;
                        if (m_convAutoValue != null)
                        {
                            // The fixed value goes through the converter when one is set; the
                            // target type passed is always Object.
                            pValue = new Property(m_idValue, m_type, m_convAutoValue.Convert(m_objAutoVal, typeof(System.Object), null, null));
                        }
                        else
                        {
                            pValue = new Property(m_idValue, m_type, m_objAutoVal);
                        }
                        m_mapper.PushPropertyValue(this, m_idValue, m_type, pValue.Value, false, false);
                        // Closes only the inner push, so the depth stays above zero until the
                        // final pop.
                        m_mapper.PopPropertyValue(false);
                    }
                    else if (m_idAutoValue != null)
                    {
                        // The converter is handed to the transfer so the source value is converted
                        // the same way the Value getter converts it.
                        m_mapper.PushTransfertProperty(this, m_idAutoValue, m_idValue, m_type, m_convAutoValue, false, false);
                        m_mapper.PopPropertyValue(false);
                    }
                }
                // Changing Auto always switches the parameter's activation on, still inside the
                // open cycle.
                UIParamActivate uiact = m_prmActivate as UIParamActivate;
                if (uiact != null)
                {
                    uiact.SetBoolValue(true, false, false);
                }
                // Matches the push of the Auto flag; this pop brings the depth back to zero and
                // triggers the update and cycle end.
                m_mapper.PopPropertyValue(false);
            }
        }


        /// <summary>
        /// Set a converter for auto value transformation
        /// </summary>
        public TransfertParamConverter AutoConverter
        {
            set
            {
                m_convAutoValue = value;
            }
        }

        /// <summary>
        /// Value of the parameter - overriden by getting the value according to the auto param.
        /// </summary>
        public override LANDEZATrackValue Value
        {
            get
            {
                // A null Auto (mixed selection) gives an Undetermined value whatever the stored
                // value is.
                Nullable<bool> bAutoValue = Auto;
                if (bAutoValue == null)
                {
                    return new LANDEZATrackValue() { Status = TrackValueStatus.Undetermined };
                }
                if (((bool)bAutoValue) == true)
                {
                    LANDEZATrackValue v = base.Value;
                    // An empty stored value is returned unchanged, so an item that has no such
                    // property never shows an auto value.
                    if (v.Status == TrackValueStatus.Empty)
                    {
                        return v;
                    }
                    if (m_objAutoVal != null)
                    {
                        if (m_convAutoValue == null)
                        {
                            v = new LANDEZATrackValue(m_objAutoVal, false, TrackValueStatus.Valid);
                        }
                        else
                        {
                            v = new LANDEZATrackValue(m_convAutoValue.Convert(m_objAutoVal, typeof(System.Object), null, null), false, TrackValueStatus.Valid);
                        }
                    }
                    else if (m_idAutoValue != null)
                    {
                        if (m_convAutoValue == null)
                        {
                            v = GetValue(m_idAutoValue);
                        }
                        else
                        {
                            LANDEZATrackValue trackVal = GetValue(m_idAutoValue);
                            // Only Valid values are converted; Empty or Undetermined values pass
                            // through so their status is kept.
                            if (trackVal.Status == TrackValueStatus.Valid)
                            {
                                v = new LANDEZATrackValue(m_convAutoValue.Convert(trackVal.Value, typeof(System.Object), null, null), false, TrackValueStatus.Valid);
                            }
                            else
                            {
                                v = trackVal;
                            }
                        }
                    }
                    else
                    {
                        // Auto is on but no auto source is set, so the stored value is shown.
                        v = base.Value;
                    }
                    return v;
                }
                else
                {
                    return base.Value;
                }
            }
            set
            {
                bool bTrack = value.Tracking;
                // Any manual edit first forces Auto to false in the same cycle, so the new value
                // is not hidden by the auto value.
                m_mapper.PushPropertyValue(this, m_idAuto, PropertyType.BOOL, (PropertyValue)false, bTrack, bTrack && m_bSoloOnTrack);
                // The tracking flag is passed to the pop, so drag updates do not close the undo
                // group.
                base.Value = value;
                m_mapper.PopPropertyValue(bTrack);
            }
        }


        /// <summary>
        /// Test if a PropertySource is affecting this UIParam
        /// </summary>
        /// <param name="i_src"></param>
        /// <param name="o_dest"></param>
        /// <returns></returns>
        public override bool AffectProperties(PropertySource i_src, ref PropertySource o_dest)
        {
            bool bRes = base.AffectProperties(i_src, ref o_dest);
            // A source that carries only the Auto flag still affects this parameter.
            IProperty pValAuto = i_src[m_idAuto];
            if (pValAuto != null && pValAuto != Property.Empty)
            {
                bRes = true;
                o_dest.Set(pValAuto);
            }
            return bRes;
        }


        /// <summary>
        /// Extract the Properties going backward
        /// </summary>
        /// <param name="i_dest"></param>
        /// <returns></returns>
        public override bool ExtractProperties(PropertySource i_dest)
        {
            PropertySource src = new PropertySource();
            // The value is extracted into a scratch source first, so i_dest gets nothing unless
            // both value and Auto can be read.
            if (base.ExtractProperties(src) == false)
            {
                return false;
            }
            PropertyValue autoFlagValue = m_mapper.GetProperty(this, m_idAuto);
            if (autoFlagValue == null)
            {
                return false;
            }
            else
            {
                Property pAuto = new Property(m_idAuto, PropertyType.BOOL, autoFlagValue);
                if (src.Set(pAuto) == false)
                {
                    return false;
                }
                return i_dest.SetRange(src, false, true);
            }
        }

                
        /// <summary>
        /// Update notifications
        /// </summary>
        /// <param name="pSelectionChanged"></param>
        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);

            OnPropertyChanged(new PropertyChangedEventArgs("Auto"));
        }
 

        public override void RegisterKnownProperties()
        {
            base.RegisterKnownProperties();
            RegisterProperty(m_idAuto);
            // The auto source id is only tracked when no fixed value is set, because only then is
            // it ever read.
            if (m_objAutoVal == null && m_idAutoValue != null)
            {
                RegisterProperty(m_idAutoValue);
            }
        }
        #endregion

        #region tricky methods
        /// <summary>
        /// Depending of the value auto some properties can change or disappear :
        /// turn removedproperty when the property is not linked by chain with a value
        /// </summary>
        /// <param name="i_item"></param>
        /// <param name="i_src"></param>
        /// <param name="o_dest"></param>
        public override void TranslateForItem(object i_item, PropertySource i_src, ref PropertySource o_dest)
        {
            // A fixed auto value has no source property, so there is nothing to remove.
            if (m_objAutoVal != null)
            {
                return;
            }
            if (m_idAutoValue == null)
            {
                return;
            }
            Property prSrcVal = i_src[m_idAutoValue] as Property;
            if (prSrcVal == null || prSrcVal == Property.Empty)
            {
                return;
            }
            // on ne doit rien faire du tout dans ce cas
            if (m_bExternalAutoVal == true && prSrcVal.Value != PropertyValue.Empty)
            {
                return;
            }
            // Otherwise the item's copy of the auto value is marked removed, so the master auto
            // value applies to it.
            o_dest.SetNoClone(new RemovedProperty(prSrcVal));
        }
        #endregion

        #region fields
        /// <summary>
        /// Allow the value affected by auto to be not only the Value of the master PropertySource but also
        /// of the ImgItem property source. In that case a valid value on the ImgItem will prevail
        /// on the autovalue
        /// </summary>
        public bool m_bExternalAutoVal = false;

        /// <summary>
        /// Converter for the autovalue
        /// </summary>
        protected TransfertParamConverter m_convAutoValue = null;
        /// <summary>
        /// Property Id of the auto boolean
        /// </summary>
        protected string m_idAuto;
        /// <summary>
        /// Property id of the auto value
        /// </summary>
        protected string m_idAutoValue;
        /// <summary>
        /// object to set as a property id when the auto is true
        /// </summary>
        protected Object m_objAutoVal = null;
        #endregion
    }        
}

/*
 * Read-only numeric parameter that reads its value from the current item through the mapper and
 * wraps it as a LANDEZATrackValue with a status. It writes nothing back: AffectProperties and
 * ExtractProperties return false, and TranslateForItem instead puts a RemovedProperty for its
 * property into the destination.
 */
using System;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    public class UIParamsSoloROValue : UIParams
    {
        #region Members
        protected string m_idValue;
        #endregion

        #region Constructors
        public UIParamsSoloROValue(UIParamToCorrPropertyMapper i_mapper, string i_idValue) :
            base(i_mapper)
        {
            m_idValue = i_idValue;
        }

        #endregion

        #region Properties
        public override bool Available
        {
            get
            {
                // Null and Empty both count as unavailable, unlike UIParamBool, which accepts
                // Empty.
                PropertyValue prop = m_mapper.GetCurrentItemProperty(this, m_idValue);
                if (prop == null || prop == PropertyValue.Empty)
                    return false;
                return true;
            }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public virtual LANDEZATrackValue Value
        {
            get
            {
                // Starts from the default Value of 0.0, so results that are not numeric still
                // carry 0.
                LANDEZATrackValue val = new LANDEZATrackValue();
                PropertyValue prop = null;
                try
                {
                    prop = m_mapper.GetCurrentItemProperty(this, m_idValue);
                    if (prop == null || prop == PropertyValue.Empty)
                    {
                        val.Status = TrackValueStatus.Empty;
                    }
                    else
                    {
                        // Status is set before the cast, so a failed cast whose text then parses
                        // keeps Valid.
                        val.Status = TrackValueStatus.Valid;
                        val.Value = (double)prop;
                    }
                }
                catch (InvalidCastException)
                {
                    if (prop == null)
                        throw;
                    // Falls back to parsing the text; for example, "2.5" gives 2.5. Text that does
                    // not parse marks the value Undetermined.
                    string strVal = prop.ToString();
                    double parsed;
                    if (Double.TryParse(strVal, out parsed))
                        val.Value = parsed;
                    else
                        val.Status = TrackValueStatus.Undetermined;
                }
                catch (Exception e)
                {
                    // Any other failure reads as Undetermined.
                    string strLog = e.Message;
                    val.Status = TrackValueStatus.Undetermined;
                }
                return val;
            }
        }
        #endregion

        public override bool AffectProperties(PropertySource i_src, ref PropertySource o_dest)
        {
            return false;
        }

        public override bool ExtractProperties(PropertySource i_dest)
        {
            return false;
        }

        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
        }

        public override void RegisterKnownProperties()
        {
            base.RegisterKnownProperties();

            RegisterProperty(m_idValue);
        }

        public override void TranslateForItem(object i_item, PropertySource i_src, ref PropertySource o_dest)
        {
            // The as-cast drops any IProperty that is not a Property, and then nothing is written.
            Property imgprop = i_src[m_idValue] as Property;
            if (imgprop == null || imgprop == Property.Empty)
                return;
            RemovedProperty remprop = new RemovedProperty(imgprop);
            o_dest.SetNoClone(remprop);
        }
    }
}

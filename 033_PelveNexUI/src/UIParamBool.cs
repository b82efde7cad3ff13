/*
 * Boolean UI parameter bound to one property id through the mapper. Reads turn the mapped value
 * into a nullable bool. Writes push a value, switch on any linked activation parameter and pop.
 * Setting 'Keystoning.Active' to false also turns cropping off and, if automatic crop was on,
 * moves the keystone rectangle into the crop rectangle, all inside the same push/pop pairing.
 */
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    public class UIParamBool : UIParams
    {
        #region Members

        /// <summary>
        /// Property id this parameter reads and writes through the mapper.
        /// </summary>
        public string m_idValue;

        #endregion

        #region Constructors

        public UIParamBool(UIParamToCorrPropertyMapper i_mapper, string i_strId)
            : base(i_mapper)
        {
            m_idValue = i_strId;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Any non-null mapped value counts as available, including Empty.
        /// </summary>
        public override bool Available
        {
            get
            {
                PropertyValue prop = m_mapper.GetProperty(this, m_idValue);
                if (prop == null)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// A missing or Empty value reads as false, and Undetermined reads as null.
        /// </summary>
        public virtual bool? BoolValue
        {
            get
            {
                PropertyValue prop = null;
                try
                {
                    prop = m_mapper.GetProperty(this, m_idValue);
                    if (prop == null || prop == PropertyValue.Empty)
                        return false;
                    if (prop == PropertyValue.Undetermined)
                        return null;
                    return (bool)prop;
                }
                catch (InvalidCastException)
                {
                    // A null prop means GetProperty itself threw, so the exception is rethrown.
                    // Otherwise the text is parsed; for example, "True" gives true. Exceptions
                    // raised inside this catch are not caught by the next one and leave the
                    // getter.
                    if (prop == null)
                        throw;
                    string strVal = prop.ToString();
                    return bool.Parse(strVal);
                }
                catch (Exception e)
                {
                    // Any other failure reads as undetermined.
                    string strLog = e.Message;
                    return null;
                }
            }
            // we know our type
            set { SetBoolValue(value, true, false); }
        }

        public override bool Enabled
        {
            get { return true; }
        }
        #endregion

        #region virtual IUIParams Overriden methods

        /// <summary>
        /// Copies this parameter's property unchanged from source to destination; returns false
        /// when the source lacks it.
        /// </summary>
        public override bool AffectProperties(PropertySource i_src, ref PropertySource o_dest)
        {
            IProperty imgprop = i_src[m_idValue];
            if (imgprop == null || imgprop == Property.Empty)
                return false;

            o_dest.Set(imgprop);

            return true;
        }

        public override bool ExtractProperties(PropertySource i_dest)
        {
            PropertyValue prop = m_mapper.GetProperty(this, m_idValue);
            if (prop == null)
                return false;

            Property p = new Property(m_idValue, PropertyType.TypeBool, prop);
            if (!i_dest.Set(p))
                return false;

            return true;
        }

        /// <summary>
        /// Adds a BoolValue notification to the base Available one so bindings refresh both.
        /// </summary>
        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);
            OnPropertyChanged(new PropertyChangedEventArgs("BoolValue"));
        }

        public override void RegisterKnownProperties()
        {
            base.RegisterKnownProperties();

            RegisterProperty(m_idValue);
        }

        #endregion

        /// <summary>
        /// i_bCycleEnd goes only to the final pops. i_bTracking is forwarded to every push and pop,
        /// and together with m_bSoloOnTrack it gives each push's last argument.
        /// </summary>
        public virtual void SetBoolValue(bool? value, bool i_bCycleEnd, bool i_bTracking)
        {
            Property prop = new Property(m_idValue, PropertyType.TypeBool);

            if (value == null)
                prop.Value = PropertyValue.Undetermined;
            else if (value == false)
                prop.Value = (PropertyValue)false;
            else if (value == true)
                prop.Value = (PropertyValue)true;

            // Opens the push that the pop at the end of the method closes; every push below must
            // be matched by a pop before that one.
            m_mapper.PushPropertyValue(this, m_idValue, PropertyType.TypeBool, prop.Value, i_bTracking, i_bTracking && m_bSoloOnTrack);

            // Editing a value turns its activation parameter on; passing false for cycle end keeps
            // that nested change from ending the cycle.
            UIParamActivate active = m_prmActivate as UIParamActivate;
            if (active != null)
            {
                // for explicit reasons, we exit from this double cycle push (no more changes)
                active.SetBoolValue(true, false, i_bTracking);
            }

            // Turning keystoning off forces Crop.Active to false as well.
            if(m_idValue == "Keystoning.Active" && value == false)
            {
                // need to check currently AutoCrop and update things accordingly
                m_mapper.PushPropertyValue(this, "Crop.Active", PropertyType.TypeBool, (PropertyValue)false, i_bTracking, i_bTracking && m_bSoloOnTrack);
                {
                    UIParams crop = m_mapper["Crop.UI"];
                    if (crop != null)
                    {
                        PropertySource src = new PropertySource();
                        crop.ExtractProperties(src);
                        // The flag is read through Crop.UI's own ExtractProperties, so the check
                        // sees the value the crop parameter currently maps.
                        var autoCropActivated = src["Crop.AutoCropActivated"];
                        if (autoCropActivated.Value != null && autoCropActivated.Value != PropertyValue.Empty && autoCropActivated.Value != PropertyValue.Undetermined && (bool)autoCropActivated.Value == true)
                        {
                            // restore automatic crop
                            m_mapper.PushPropertyValue(this, "Crop.AutoCropActivated", PropertyType.TypeBool, (PropertyValue)false, i_bTracking, i_bTracking && m_bSoloOnTrack);
                            // Copies Keystoning.NormalizedRectangle into Crop.NormalizedRectangle
                            // as a percentage-typed transfer.
                            m_mapper.PushTransfertProperty(this, "Keystoning.NormalizedRectangle", "Crop.NormalizedRectangle", PropertyType.TypePercentage, null, i_bTracking, i_bTracking && m_bSoloOnTrack);
                            // These pops unwind the two pushes above in reverse order, newest
                            // first.
                            m_mapper.PopPropertyValue(i_bCycleEnd, i_bTracking); // complex AA
                            m_mapper.PopPropertyValue(i_bCycleEnd, i_bTracking); // restore transfert
                        }
                        m_mapper.PopPropertyValue(i_bCycleEnd, i_bTracking); // pop false active
                        // Crop is refreshed after its pushes are closed so its bindings read the
                        // final values.
                        crop.PropertiesUpdated(false);
                    }
                }
            }

            // Closes the push of this parameter's own value.
            m_mapper.PopPropertyValue(i_bCycleEnd, i_bTracking);
        }
    }
}

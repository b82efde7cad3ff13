/*
 * Typed value parameter bound to one property id. Getters read the mapped value into a
 * LANDEZATrackValue with a status. Setters push a PropertyValue to the mapper, turn on any linked
 * activation parameter and pop. ValueMul scales the stored value by Mul for display, ObjectValue
 * carries non-numeric types, and ResetValue and Reset take the master default. The Get*Value
 * helpers read either the UI-level value or the current item's value, with the same status rules.
 */
using System;
using System.Linq;
using System.Windows;
using PelveNex.PropertySources;

namespace PelveNex.UI
{
    public class UIParamsValue : UIParams
    {
        #region Members

        protected string m_idValue;
        /// <summary>
        /// Decides whether values travel as doubles (TypeDouble, TypePercentage) or as their raw
        /// objects.
        /// </summary>
        protected PropertyType m_type;

        // Mul values and Value display values to and from internal Value value
        protected double m_dMulUIValue = 1.0;

        #endregion

        #region Constructors

        public UIParamsValue(UIParamToCorrPropertyMapper i_mapper, string i_idValue, PropertyType i_type)
            : base(i_mapper)
        {
            m_idValue = i_idValue;
            m_type = i_type;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Undetermined still counts as available; only Empty does not.
        /// </summary>
        public override bool Available
        {
            get
            {
                LANDEZATrackValue val = Value;
                TrackValueStatus status = val.Status;
                if (status == TrackValueStatus.Empty)
                    return false;
                return true;
            }
        }

        public override bool Enabled
        {
            get { return true; }
        }

        public double Mul
        {
            get { return m_dMulUIValue; }
            set { m_dMulUIValue = value; }
        }

        public virtual LANDEZATrackObject ObjectValue
        {
            get
            {
                return GetValue(m_idValue);
            }
            set
            {
                if (value == null)
                    return;
                // Copies tracking and status; Value starts at 0 and is replaced only for double or
                // float input.
                LANDEZATrackValue val = new LANDEZATrackValue(0, value.Tracking, value.Status);

                Type t = value.ObjectValue.GetType();
                if (t == typeof(double) || t == typeof(float))
                {
                    // Setting Value triggers the callback that writes a double into ObjectValue,
                    // so the next line restores the original object; for example, a float stays a
                    // float.
                    val.Value = Convert.ToDouble(value.ObjectValue);
                }
                val.ObjectValue = value.ObjectValue;
                // Routes through the Value setter, which picks Value or ObjectValue according to
                // m_type.
                Value = val;
            }
        }

        /// <summary>
        /// PositiveInfinity signals that there is no usable default: the default is missing, the
        /// type is not numeric, or the cast fails.
        /// </summary>
        public virtual double ResetValue
        {
            get
            {
                switch (m_type)
                {
                    case PropertyType.TypeDouble:
                    case PropertyType.TypePercentage:
                        IProperty imgprop = m_mapper.MasterDefault[m_idValue];
                        if (imgprop == null || imgprop == Property.Empty)
                            return Double.PositiveInfinity;
                        double val;
                        try
                        {
                            val = (double)imgprop.Value;
                        }
                        catch (InvalidCastException)
                        {
                            // A default that cannot be cast to double also falls back to
                            // PositiveInfinity.
                            val = Double.PositiveInfinity;
                        }
                        return val;
                    default:
                        return Double.PositiveInfinity;
                }
            }
        }

        public virtual LANDEZATrackValue Value
        {
            get
            {
                return GetValue(m_idValue);
            }
            set
            {
                if (value == null)
                    return;
                PropertyValue valprop = PropertyValue.Empty;
                try
                {
                    // Undetermined values are dropped without any push; Empty pushes
                    // PropertyValue.Empty.
                    switch (value.Status)
                    {
                        case TrackValueStatus.Undetermined:
                            return;
                        case TrackValueStatus.Empty:
                            valprop = PropertyValue.Empty;
                            break;
                        case TrackValueStatus.Valid:
                            // Numeric types send the double held in Value; other types send
                            // ObjectValue, and their Value is ignored.
                            switch (m_type)
                            {
                                case PropertyType.TypeDouble:
                                case PropertyType.TypePercentage:
                                    valprop = (value != null ? new PropertyValue(value.Value) : null);
                                    break;
                                default:
                                    valprop = (value != null ? new PropertyValue(value.ObjectValue) : null);
                                    break;
                            }
                            break;
                    }
                }
                catch (InvalidCastException)
                {
                    // A failed cast still pushes, with a null value.
                    valprop = null;
                }
                if(value != null)
                    SetPropertyValue(valprop, value.Tracking);
            }
        }

        /// <summary>
        /// Mul scales between stored and displayed values: with Mul 100, a stored 0.25 reads as 25,
        /// and writing 25 stores 0.25.
        /// </summary>
        public virtual LANDEZATrackValue ValueMul
        {
            get{
                // Works on a copy so the value returned by Value is not scaled in place.
                LANDEZATrackValue val = new LANDEZATrackValue(Value);
                val.Value *= m_dMulUIValue;
                return val;
            }
            set {
                LANDEZATrackValue val = new LANDEZATrackValue(value);
                val.Value /= m_dMulUIValue;
                Value = val;
            }
        }
        #endregion

        #region virtual IUIParams Overriden methods

        public override bool AffectProperties(PropertySource i_src, ref PropertySource o_dest)
        {
            // When the source lacks this parameter's own property, nothing is copied, not even the
            // activation property.
            IProperty imgprop = i_src[m_idValue];
            if (imgprop == null || imgprop == Property.Empty)
                return false;

            o_dest.Set(imgprop);

            // compare active properties
            UIParamActivate prmactive = m_prmActivate as UIParamActivate;
            if(prmactive != null)
            {
                // The activation state goes along when present, so the destination carries the
                // on/off state with the value.
                IProperty activeprop = i_src[prmactive.m_idValue];

                if (activeprop != null && activeprop != Property.Empty)
                {
                    //optionnal
                    o_dest.Set(activeprop);
                }
            }
            return true;
        }

        public override bool ExtractProperties(PropertySource i_dest)
        {
            // Only a null mapped value fails; Empty is written out as a property of this
            // parameter's type.
            PropertyValue prop = m_mapper.GetProperty(this, m_idValue);
            if (prop == null)
                return false;

            Property p = new Property(m_idValue, m_type, prop);
            if (!i_dest.Set(p))
                return false;

            return true;
        }

        public override void PropertiesUpdated(bool pSelectionChanged)
        {
            base.PropertiesUpdated(pSelectionChanged);
            // All three value views derive from the same property, so each is notified.
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Value"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ValueMul"));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ObjectValue"));
        }

        public override void RegisterKnownProperties()
        {
            base.RegisterKnownProperties();

            RegisterProperty(m_idValue);
        }

        public override void Reset(bool i_bTracking)
        {
            // Without a master default the reset does nothing.
            IProperty imgprop = m_mapper.MasterDefault[m_idValue];
            if (imgprop == null || imgprop == Property.Empty)
                return;

            LANDEZATrackObject value = null;
            // An Empty default becomes a track object with status Empty, which the Value setter
            // pushes as PropertyValue.Empty.
            if (imgprop.Value != PropertyValue.Empty)
                value = new LANDEZATrackObject(imgprop.Value.ToObject(), i_bTracking, TrackValueStatus.Valid);
            else
                value = new LANDEZATrackObject(0, i_bTracking, TrackValueStatus.Empty);
            // Goes through ObjectValue so non-numeric defaults keep their type.
            ObjectValue = value;
        }
        #endregion

        #region protected Methods
        /// <summary>
        /// Returns the value corresponding to param's name from the Current Item (need to give our local type)
        /// </summary>
        protected virtual LANDEZATrackValue GetSoloTypedValue(string i_strId, PropertyType i_type)
        {
            // Same status rules as GetTypedValue, but reads the current item through
            // GetCurrentItemProperty instead of GetProperty.
            LANDEZATrackValue ValueToReturn = new LANDEZATrackValue();
            PropertyValue prop = null;
            try
            {
                prop = m_mapper.GetCurrentItemProperty(this, i_strId);
                if (prop == null || prop == PropertyValue.Empty)
                {
                    ValueToReturn.Status = TrackValueStatus.Empty;
                }
                else
                {
                    if (prop == PropertyValue.Undetermined)
                        ValueToReturn.Status = TrackValueStatus.Undetermined;
                    else
                    {
                        ValueToReturn.Status = TrackValueStatus.Valid;
                        switch (i_type)
                        {
                            case PropertyType.TypeDouble:
                            case PropertyType.TypePercentage:
                                // Both are set so numeric values are readable either way; the
                                // Value callback then rewrites ObjectValue with the same double.
                                ValueToReturn.ObjectValue = (double)prop;
                                ValueToReturn.Value = (double)prop;
                                break;
                            default:
                                ValueToReturn.ObjectValue = prop.ToObject();
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String strLog = e.Message;
                // Any exception, including a failed cast after Valid was set, turns the result
                // Undetermined.
                ValueToReturn.Status = TrackValueStatus.Undetermined;
            }
            return ValueToReturn;
        }

        protected virtual LANDEZATrackValue GetSoloValue(string i_strId)
        {
            return GetSoloTypedValue(i_strId, m_type);
        }

        /// <summary>
        /// Returns the value corresponding to param's name from the User Interface (need to give our local type)
        /// </summary>
        protected virtual LANDEZATrackValue GetTypedValue(string i_strId, PropertyType i_type)
        {
            LANDEZATrackValue ValueToReturn = new LANDEZATrackValue();
            PropertyValue prop = null; 
            try
            {
                prop = m_mapper.GetProperty(this, i_strId);
                // Null or Empty gives Empty, Undetermined stays Undetermined, and anything else is
                // Valid.
                if (prop == null || prop == PropertyValue.Empty)
                {
                    ValueToReturn.Status = TrackValueStatus.Empty;
                }
                else
                {
                    if (prop == PropertyValue.Undetermined)
                        ValueToReturn.Status = TrackValueStatus.Undetermined;
                    else
                    {
                        ValueToReturn.Status = TrackValueStatus.Valid;
                        switch (i_type)
                        {
                            case PropertyType.TypeDouble:
                            case PropertyType.TypePercentage:
                                ValueToReturn.ObjectValue = (double)prop;
                                ValueToReturn.Value = (double)prop;
                                break;
                            default:
                                // Non-numeric types fill only ObjectValue; Value stays 0.0.
                                ValueToReturn.ObjectValue = prop.ToObject();
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                String strLog = e.Message;
                ValueToReturn.Status = TrackValueStatus.Undetermined;
            }
            return ValueToReturn;
        }

        protected virtual LANDEZATrackValue GetValue(string i_strId)
        {
            return GetTypedValue(i_strId, m_type);
        }

        protected virtual void SetPropertyValue(PropertyValue i_val, bool i_bTracking)
        {
            // This push is paired with the pop at the end, and the activation is set in between so
            // both changes form one cycle.
            m_mapper.PushPropertyValue(this, m_idValue, m_type, i_val, i_bTracking, i_bTracking && m_bSoloOnTrack);
            // Editing a value switches its activation on; passing false for cycle end leaves the
            // closing to the pop below.
            UIParamActivate active = m_prmActivate as UIParamActivate;
            if (active != null)
            {
                // for explicit reasons, we exit from this double cycle push (no more changes)
                active.SetBoolValue(true, false, i_bTracking);
            }
            m_mapper.PopPropertyValue(i_bTracking);
        }

        #endregion
    }
}
